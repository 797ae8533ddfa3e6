/*
 * Defines value types for traits: each converts user text to stored text, throwing
 * ApplicationException with readable constraint wording when invalid, and converts stored text
 * back for display. Integer and string types take bounds from optional "min" and "max" parameters,
 * the boolean type normalizes case, and enum subclasses store an enum's integer and display its
 * names. The StringDictionary constructors let the type factory build any of them from parsed
 * parameters.
 */
using System;
using System.Collections.Specialized;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitDataType.
	/// </summary>
	public abstract class TraitDataType
	{
		public abstract string ToTraitValue(string v);
		public abstract string FromTraitValue(string v);
		/// <summary>
		/// GetConstraint gives wording for error messages; GetDesc gives a compact form such as
		/// int(1,10).
		/// </summary>
		public abstract string GetConstraint();
        public abstract string GetDesc();
	}

	public class IntTraitType : TraitDataType
	{
		private int minValue_;
		private int maxValue_;
		
		/// <summary>
		/// Missing parameters give the range 0 to Int32.MaxValue; a parameter that fails to parse
		/// is reported by its text.
		/// </summary>
		public IntTraitType(StringDictionary typeParams)
		{
			int min = 0;
			int max = Int32.MaxValue;
			if (typeParams["min"] != null)
			{
				try
				{
					min = Int32.Parse(typeParams["min"]);
				}
				catch (Exception)
				{
					throw new ApplicationException(string.Format("Invalid minimum value '{0}'", typeParams["min"]));
				}
			}
			if (typeParams["max"] != null)
			{
				try
				{
					max = Int32.Parse(typeParams["max"]);
				}
				catch (Exception)
				{
					throw new ApplicationException(string.Format("Invalid maximum value '{0}'", typeParams["max"]));
				}
			}
			Init(min, max);
		}

		public IntTraitType() : this(0, Int32.MaxValue)
		{
		}

		public IntTraitType(int minValue, int maxValue)
		{
			Init(minValue, maxValue);
		}
		
		private void Init(int minValue, int maxValue)
		{
			minValue_ = minValue;
			maxValue_ = maxValue;
			if (minValue_ > maxValue_)
				throw new ApplicationException(string.Format("Minimum value {0} must be less than maximum value {1}", minValue_, maxValue_));
		}

		/// <summary>
		/// Returns the input unchanged when it parses and lies in range; a parse failure, null and
		/// an out-of-range number all reach the same exception, e.g. "11" for range 1 to 10.
		/// </summary>
		public override string ToTraitValue(string s)
		{
			try
			{
				int i = Int32.Parse(s);
				if (minValue_ <= i && i <= maxValue_)
					return s;
			} 
			catch (Exception)
			{
			}
			throw new ApplicationException(string.Format("Value '{0}' is not an {1}", s, GetConstraint()));
		}

		public override string FromTraitValue(string v)
		{
			return v;
		}

		public override string GetConstraint()
		{
			// Bounds equal to the Int32 extremes count as open, e.g. 0 to Int32.MaxValue reads
			// "integer greater than or equal to 0".
			if (minValue_ == Int32.MinValue && maxValue_ == Int32.MaxValue)
				return "integer";
			else if (maxValue_ == Int32.MaxValue)
				return string.Format("integer greater than or equal to {0}", minValue_);
			else if (minValue_ == Int32.MinValue)
				return string.Format("integer less than or equal to {0}", maxValue_);
			else 
				return string.Format("integer between {0} and {1}", minValue_, maxValue_);
		}

        public override string GetDesc()
        {
            // Same cases in short form: 0 to Int32.MaxValue gives "int(0,-)", 1 to 10 gives
            // "int(1,10)".
            if (minValue_ == Int32.MinValue && maxValue_ == Int32.MaxValue)
                return "int";
            else if (maxValue_ == Int32.MaxValue)
                return string.Format("int({0},-)", minValue_);
            else if (minValue_ == Int32.MinValue)
                return string.Format("int(-,{0})", maxValue_);
            else 
                return string.Format("int({0},{1})", minValue_, maxValue_);
        }
    }

	public class BoolTraitType : TraitDataType
    {
		/// <summary>
		/// Parameters are ignored; the constructor exists so the factory can find it.
		/// </summary>
		public BoolTraitType(StringDictionary typeParams)
		{
		}

		public BoolTraitType()
		{
		}

		public override string ToTraitValue(string v)
        {
			if (v != null)
			{
				// Case is ignored on input and the stored value is lowercase, e.g. "TRUE" becomes
				// "true".
				if (String.Compare(v, "true", true) == 0)
					return "true";
				if (String.Compare(v, "false", true) == 0)
					return "false";
			}
			throw new ApplicationException(string.Format("Value '{0}' is not a {1}", v, GetConstraint()));
		}

		public override string FromTraitValue(string v)
		{
			return v;
		}

		public override string GetConstraint()
		{
			return "boolean (true,false)";
		}

        public override string GetDesc()
        {
            return "bool";
        }
    }


	public class StringTraitType : TraitDataType
    {
		public const int MAX_LENGTH = 3584;
		private int minLength_;
		private int maxLength_;

        public StringTraitType(StringDictionary typeParams)
		{
			// The default minimum length of 1 rejects empty strings unless "min" is given.
			int min = 1;
			int max = MAX_LENGTH;
			if (typeParams["min"] != null)
			{
				try
				{
					min = Int32.Parse(typeParams["min"]);
				}
				catch (Exception)
				{
					throw new ApplicationException(string.Format("Invalid minimum length '{0}'", typeParams["min"]));
				}
			}
			if (typeParams["max"] != null)
			{
				try
				{
					max = Int32.Parse(typeParams["max"]);
				}
				catch (Exception)
				{
					throw new ApplicationException(string.Format("Invalid maximum length '{0}'", typeParams["max"]));
				}
			}
			Init(min, max);
		}

		public StringTraitType() : this(1, MAX_LENGTH)
		{
		}

		public StringTraitType(int minLength, int maxLength)
		{
			Init(minLength, maxLength);
		}
		
		private void Init(int minLength, int maxLength)
		{
			// Bounds are clamped to 0 and MAX_LENGTH, e.g. a maximum of 5000 becomes 3584.
			minLength_ = Math.Max(minLength, 0);
			maxLength_ = Math.Min(maxLength, MAX_LENGTH);
			if (minLength > maxLength)
				throw new ApplicationException(string.Format("Minimum length {0} must be less than maximum length {1}", minLength_, maxLength_));
		}

		public override string ToTraitValue(string v)
        {
			if (v != null && minLength_ <= v.Length && v.Length <= maxLength_)
				return v;
			throw new ApplicationException(string.Format("Value '{0}' is not a {1}", v, GetConstraint()));
		}

		public override string FromTraitValue(string v)
		{
			return v;
		}

		public override string GetConstraint()
		{
			return string.Format("string with a length between {0} and {1}", minLength_, maxLength_);
		}

        public override string GetDesc()
        {
            // Default bounds print as "string", others as e.g. "string(0,100)".
            if (minLength_ == 1 && maxLength_ == MAX_LENGTH)
                return "string";
            else
                return string.Format("string({0},{1})", minLength_, maxLength_);
        }
	}



	/// <summary>
	/// Subclasses supply EnumType and Name; values are stored as the enum's integer and shown as
	/// its names.
	/// </summary>
	public abstract class EnumTraitType  : TraitDataType
    {
		protected EnumTraitType(StringDictionary typeParams)
		{
		}

		public override string ToTraitValue(string v)
		{
			try
			{
				// Names match case-insensitively and Enum.Parse also accepts numeric text or
				// comma-joined names, e.g. with A=1 and B=2, "b" is stored as "2".
				int i = Convert.ToInt32(Enum.Parse(EnumType, v, true));
				return i.ToString();
			}
			catch
			{
			}
			throw new ApplicationException(string.Format("Value '{0}' is not a {1}", v, GetConstraint()));
		}

		public override string FromTraitValue(string v)
		{
			try
			{
				int i = Int32.Parse(v);
				// Format "g" gives the name, comma-separated names for combined flags (spaces
				// removed here), or the number itself when nothing matches; non-numeric text or a
				// failed format yields "Unknown".
				return Enum.Format(EnumType, i, "g").Replace(", ", ",");
			}
			catch (Exception)
			{
				return "Unknown";
			}
		}

		public override string GetConstraint()
		{
			return string.Format("from enumerated set of ({1})", Name, string.Join(",", Enum.GetNames(EnumType)));
		}

        public override string GetDesc()
        {
            return Name;
        }

		public abstract Type EnumType { get; }
		public abstract string Name { get; }
    }
}
