/*
 * Turns the command-line arguments into a chosen command, an optional trait name, an optional
 * command value and a set of object-domain entries, then runs that command. ProcessArgs must run
 * first and return true before ExecuteCommand, which hands this processor to the selected
 * TraitToolCommand so it can read Entries, TraitName and CommandValue. ProcessDomain resolves each
 * domain option by exact name, then by pattern, then by numeric id. Usage builds its help text
 * from the known domains and from the same command table that ProcessArgs uses. Errors go to
 * standard error through ShowError, and other output goes to standard output through ShowOutput.
 */
using System;
using System.Collections;
using System.Reflection;
using TraitTool.Data;
using TraitTool.Traits;

namespace TraitTool.CLI
{
	// CmdLineProcessor implements the processing of the trait tool command line.
	public class CmdLineProcessor : Processor
	{
        // Constants
        public const int MAX_MATCHING_ENTRIES = 10;

        // private members
        private ObjectDomainEntryCollection entries_;
        /// <summary>
        /// Null until a -trait option supplies a name; the commands either substitute "*" or report
        /// an error when it is missing.
        /// </summary>
        private String traitName_;
        /// <summary>
        /// Set only for commands whose HasArgument is true, and holds the following non-option
        /// arguments joined by spaces.
        /// </summary>
        private String commandValue_;
        private TraitToolCommand cmd_;
        /// <summary>
        /// Maps lowercase command names to command objects; the keys must stay lowercase because
        /// ProcessArgs lowercases each option before looking it up.
        /// </summary>
        private Hashtable commands_;

        public CmdLineProcessor()
			: base()
		{
			// Build a map of possible commands. The commands are keyed on
			// the command string (without hyphen e.g. 'set'). The mapped object
			// is also a command which contains the usage (string) for the
			// command.
			commands_ = new Hashtable();
			commands_["set"] = new SetCommand();
			commands_["list"] = new ListCommand();
            // Passing false makes this command list only traits that are not hidden.
            commands_["show"] = new ShowCommand(false);
            commands_["erase"] = new EraseCommand();
		}


        /// <summary>
        /// Null when neither a domain option nor -global was given; an empty collection means
        /// -global alone, which the commands report as "global".
        /// </summary>
        public ObjectDomainEntryCollection Entries
        {
            get { return entries_; }
        }

        public String TraitName
        {
            get { return traitName_; }
        }

        public String CommandValue
        {
            get { return commandValue_; }
        }


		// Process the given command line
        public bool ProcessArgs(String[] args)
		{
            // Usage is output when insufficient arguments
            // are given or any of the usage flags was given.
            if (args.Length == 0)
            {
                // Returning false makes the caller print the usage text.
                return false;
            }

            CommandLineArgs cla = new CommandLineArgs(args);

            // Clear the parsed values before reading new ones.
            entries_ = null;
            traitName_ = null;
            commandValue_ = null;

            while (!cla.Done())
            {
                // Only option names are lowercased here; values read through NextArgument keep
                // their case.
                String arg = cla.Next().ToLower();

                // arguments can start with '-', '/' or '–'
                if (arg.StartsWith("-") || arg.StartsWith("/") || arg.StartsWith("–"))
                {
                    // TrimStart removes every leading prefix character, so '--set', '/set' and
                    // '-/set' all become 'set'.
                    arg = arg.TrimStart(new char[]{'-', '/', '–'});
                    
                    if ( (arg == "help") || (arg == "h") || (arg == "?") )
                    {
                        return false;
                    }
                    else if ( arg == "global" )
                    {
                        // Replaces any entries collected so far with an empty collection, so
                        // domain options given before -global are dropped while those given after
                        // it are still added.
                        entries_ = new ObjectDomainEntryCollection();
                    }
                    else if ( arg == "trait" )
                    {
                        // NextArgument joins all following arguments up to the next option, so an
                        // unquoted name with spaces still arrives whole; it yields null if an
                        // option or the end comes next.
                        traitName_ = cla.NextArgument();
                    }
                    else if ( commands_.ContainsKey(arg) )
                    {
                        // When several command options are given, the last one wins.
                        cmd_ = (TraitToolCommand)commands_[arg];

                        if (cmd_.HasArgument)
                        {
                            commandValue_ = cla.NextArgument();
                        }
                    }
                    else
                    {
                        // Any other option is taken as a domain name, and its value must resolve
                        // to a single entry.
                        String domainValue = cla.NextArgument();
                        ObjectDomainEntry e = ProcessDomain(arg, domainValue);

                        if (e == null)
                        {
                            // ProcessDomain has already reported the unknown or ambiguous value.
                            return false;
                        }

                        if (entries_ == null)
                        {
                            entries_ = new ObjectDomainEntryCollection();
                        }

                        entries_.Add(e);
                    }
                }
                else
                {
                    // A bare word reaching here was not consumed as a value by the preceding
                    // option, and it appears lowercased in the message.
                    ShowError("Unknown command line option '{0}'", arg);
                    return false;
                }
            }

            // Trait and domain options alone are not enough; a command option is required.
            if (cmd_ == null)
            {
                ShowError("No command specified");
                return false;
            }

            return true;
		}

        public bool ExecuteCommand()
        {
            // Call only after ProcessArgs has returned true, because that is the only path that
            // guarantees cmd_ is set.
            return cmd_.Execute(this);
        }

		// Output a correct usage message
        public void Usage()
		{
            AssemblyName an = Assembly.GetEntryAssembly().GetName();

            ShowOutput("TraitTool, Version {0}", an.Version);
            ShowOutput("(c) 2008 Example Corp. All rights reserved.");

            ArrayList options = new ArrayList();

            options.Add("-global");

            foreach (String domain in ObjectDomainManager.KnownDomains())
            {
                // The domain named Null is left out of the help text.
                if (domain != "Null")
                {
                    options.Add("-" + domain.ToLower() + " <name>");
                }
            }

            // The braces are doubled because the assembled line is later passed to ShowOutput as a
            // format string, which turns '{{' into '{'; for example, options -global and -x <name>
            // print as '{ -global | -x <name> } '.
            String optionStr = "{{ " + String.Join(" | ", (String[])options.ToArray(typeof(String))) + " }} ";

            ArrayList cmds = new ArrayList();

            foreach (String cmd in commands_.Keys)
            {
                TraitToolCommand ttCmd = (TraitToolCommand)commands_[cmd];

                if (ttCmd.HasArgument)
                {
                    cmds.Add("-" + cmd + " <value>");
                }
                else
                {
                    cmds.Add("-" + cmd);
                }
            }

            // Sorting gives a stable order, since Hashtable key order is unspecified.
            cmds.Sort();
            
            String cmdStr = "{{ " + String.Join(" | ", (String[])cmds.ToArray(typeof(String))) + " }} ";

            ShowOutput("Usage: TraitTool " + optionStr + " -trait <name> " + cmdStr);
            ShowOutput("Where:");

            cmds.Clear();

            foreach (String cmd in commands_.Keys)
            {
                TraitToolCommand ttCmd = (TraitToolCommand)commands_[cmd];

                // {0,-10} left-justifies the command name in a ten-character column so that the
                // descriptions line up.
                cmds.Add(String.Format("  -{0,-10} {1}", cmd, ttCmd.Desc));
            }

            cmds.Sort();

            foreach(String str in cmds)
            {
                ShowOutput(str);
            }
        }

		// Output an error message (string)
		public override void ShowError(string fmt, params object[] args)
		{
            string str = String.Format(fmt, args);
            Console.Error.WriteLine(str);
        }

        public override void ShowOutput(string fmt, params object[] args)
        {
            string str = String.Format(fmt, args);
            Console.Out.WriteLine(str);
        }

        private ObjectDomainEntry ProcessDomain(String domainName, String domainValue)
        {
            // The lowercased option name is the lookup key for the domain.
            IObjectDomain domain = ObjectDomainManager.FindDomain(domainName);

            if (domain == null)
            {
                ShowError("Unknown command parameter: -{0}", domainName);
                return null;
            }

            ObjectDomainEntry foundEntry = null;

            // see if there is an exact match on name
            foundEntry = domain.FindByName(domainValue);

            if (foundEntry != null)
            {
                return foundEntry;
            }

            // find by pattern?
            ObjectDomainEntryCollection entries = domain.FindByPattern(domainValue);

            // A single pattern match is accepted as if it were exact.
            if (entries.Count == 1)
            {
                // one match, yah!
                return entries[0];
            }

            if (entries.Count == 0)
            {
                // no name match... we try if the domainValue is a number (id)
                try
                {
                    // Numeric ids are tried only when neither the exact name nor the pattern
                    // matched; a failed parse, including an overflowing or null value, is caught
                    // and leads to the unknown-value error.
                    int id = Int32.Parse(domainValue);

                    ObjectDomainEntry entry = domain.FindById(id);

                    if (entry != null)
                    {
                        return entry;
                    }
                }
                catch (Exception)
                {
                    // don't do anything. We'll just print the error below.
                }

                ShowError("Unknown {0} value: '{1}'", domain.DomainName, domainValue);
                return null;
            }

            ShowError("{0} value: '{1}' is ambiguous. Matching values:", domain.DomainName, domainValue);

            // At most MAX_MATCHING_ENTRIES names are listed; for example, with 14 matches the
            // first 10 are shown, followed by '... and 4 others'.
            for (int i = 0; i < Math.Min(MAX_MATCHING_ENTRIES, entries.Count); i++)
            {
                ShowError("  {0}", entries[i].Name);
            }


            if (entries.Count > MAX_MATCHING_ENTRIES)
            {
                ShowError("  ... and {0} others", (entries.Count - MAX_MATCHING_ENTRIES));
            }

            return null;
        }
    }
}
