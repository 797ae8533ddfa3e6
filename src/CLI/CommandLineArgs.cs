using System;

namespace TraitTool.CLI
{
	/// <summary>
	/// Command line parser and options.
	/// </summary>
	public class CommandLineArgs
	{
		private string[]	args_;
		/// <summary>
		/// Index of the next unread argument; it only moves forward.
		/// </summary>
		private int			index_;

		public CommandLineArgs( string[] args )
		{
			args_	= args;
			index_	= 0;
		}


		/// <summary>
		/// Determine if there are any additional command line
		/// arguments which have not yet been processed.
		/// </summary>
		/// <returns>boolean true if we've finished processing all of the
		/// command line arguments.
		/// </returns>
		public bool Done()
		{
			return index_ >= args_.Length;
		}


		/// <summary>
		/// Determine the current command line argument.
		/// </summary>
		public string Peek()
		{
			if ( !Done() )
			{
				return args_[index_];
			}

			return null;
		}


		/// <summary>
		/// Get the next un-processed command line argument.
		/// </summary>
		/// <returns>string containing the next command line argument, if
		/// available, else null.
		/// </returns>
		public string Next()
		{
			if ( !Done() )
			{
				return args_[index_++];
			}

			return null;
		}

		
		/// <summary>
		/// Get the next Un-processed command line argument, which does
		/// not start with a hyphen.
		/// </summary>
		/// <returns>string containing the following arguments which are not
		/// options, joined by spaces and with surrounding quotes removed, else null.
		/// </returns>
		public string NextArgument()
		{
			if ( Done() )
			{
				return null;
			}

            string str = null;

            // Collects consecutive non-option tokens joined by single spaces. For example, ["my",
            // "value", "-set"] yields "my value" and stops before "-set". A value starting with
            // '-', '/' or '–' is read as the next option instead, and null is returned when the
            // next token is an option.
            while (!Done() && !Peek().StartsWith("-") && !Peek().StartsWith("/") && !Peek().StartsWith("–"))
            {
                if (str == null)
                {
                    str = Next();
                }
                else
                {
                    str = str + " " + Next();                    
                }
            }

            if (str != null)
            {
                // Strips any quote chars from both ends only; inner quotes stay.
                str = str.Trim(new char[] { '\'', '\"' });
            }

            return str;
		}
	}
}
