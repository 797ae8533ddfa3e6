using System;
using TraitTool.Data;
using TraitTool.Traits;

namespace TraitTool.CLI
{
	/// <summary>
	/// Trait Tool command
	/// 
	/// There are two motivations behind:
	///   - the pattern. I consider it makes it much more easier to add new command.
	///     Similar to a factory. In contrary for java.
	///   - eliminate if/else in CmdLineProcessor. The apriory goal was to make the code as much
	///     readable as possible
	/// </summary>
	public abstract class TraitToolCommand
	{
		/// <summary>
		/// Command usage
		/// </summary>
		public abstract String Desc { get; }

		/// <summary>
		/// Flag which tells if a command have an argument
		/// </summary>
		public abstract bool HasArgument { get; }

		/// <summary>
		/// Executes the given command
		/// </summary>
		public abstract bool Execute( CmdLineProcessor processor );
	}


	/// <summary>
	/// Implements 'show' command
	/// </summary>
	public class ShowCommand : TraitToolCommand
	{
		/// <summary>
		/// Flag which determines if this Show command's for showing hidden traits
		/// </summary>
		private bool showHidden_;

		/// <summary>
		/// showHidden_ makes the output exclusive: true lists only hidden traits, false only
		/// visible ones.
		/// </summary>
		public ShowCommand( bool showHidden )
		{
			showHidden_ = showHidden;
		}

		/// <summary>
		/// Gets commands usage
		/// </summary>
		public override String Desc
		{
			get { return "Show available trait names"; }
		}

		/// <summary>
		/// Indicates that command has argument
		/// </summary>
		public override bool HasArgument
		{
			get { return false; }
		}

		/// <summary>
		/// Executes command
		/// </summary>
		public override bool Execute( CmdLineProcessor processor )
		{
            TraitDefnCollection defns = null;

            // With no -trait given, all traits ("*") are matched.
            string traitname = (processor.TraitName == null) ? "*" : processor.TraitName;

            ObjectDomainCollection domains = null;

            // Without -global or a domain, null domains are passed.
            if (processor.Entries != null)
            {
                domains = processor.Entries.GetDomains();
            }

            defns = processor.Mgr.GetTraitDefns(PluginId.ANY, traitname, domains);

            foreach (TraitDefn defn in defns)
            {
                if ((!defn.IsHidden) && (!showHidden_))
                {
                    processor.ShowOutput("{0}:{1}", defn.Name, defn.DataType.GetDesc());
                }
                else if ((defn.IsHidden) && (showHidden_))
                {
                    processor.ShowOutput("{0}:{1}", defn.Name, defn.DataType.GetDesc());
                }
            }
            return true;
		}
	}


	/// <summary>
	/// Implements 'list' command
	/// </summary>
	public class ListCommand : TraitToolCommand
	{
		/// <summary>
		/// Command usage
		/// </summary>
		public override String Desc
		{
			get { return "Lists trait values"; }
		}

		/// <summary>
		/// Indicates that command has argument
		/// </summary>
		public override bool HasArgument
		{
			get { return false; }
		}

		/// <summary>
		/// Executes command
		/// </summary>
		public override bool Execute( CmdLineProcessor processor )
		{
            // List requires -global or at least one domain.
            if (processor.Entries == null)
            {
                processor.ShowError("No domains defined");
                return false;
            }

            string traitname = (processor.TraitName == null) ? "*" : processor.TraitName;

            TraitDefnCollection defns = processor.Mgr.GetTraitDefns(PluginId.ANY, traitname, processor.Entries.GetDomains());
            // Traits for every plugin are loaded, since the definitions found may come from any
            // plugin.
            processor.DS.LoadTraits(PluginId.ANY);
            TraitValueCollection values = processor.Mgr.ListTraitValues(defns, processor.Entries, false);

            foreach (TraitValue val in values)
            {
                // Masked values are never printed; a placeholder replaces them.
                string value = (val.Defn.IsMasked) ? "<hidden_value>" : val.Value;

                processor.ShowOutput("{0}:{1}", val.Defn.Name, value);
            }

            return true;
		}
	}


	/// <summary>
	/// Implements 'set' command
	/// </summary>
	public class SetCommand : TraitToolCommand
	{
		/// <summary>
		/// Command usage
		/// </summary>
		public override string Desc
		{
			get { return "Set the value of a given trait to a new value"; }
		}

		/// <summary>
		/// Indicates that command has argument
		/// </summary>
		public override bool HasArgument
		{
			get { return true; }
		}


		/// <summary>
		/// Executes command
		/// </summary>
        public override bool Execute(CmdLineProcessor processor)
		{
            if (processor.Entries == null)
            {
                processor.ShowError("No domains defined");
                return false;
            }

            if (processor.TraitName == null)
            {
                processor.ShowError("No trait name defined");
                return false;
            }

            // An empty value is rejected like a missing one, so Set cannot store an empty string.
            if ((processor.CommandValue == null) || (processor.CommandValue.Length == 0))
            {
                processor.ShowError("No trait value defined");
                return false;
            }

            try
            {
                TraitDefn defn = processor.Mgr.GetTraitDefn(PluginId.ANY, processor.TraitName, processor.Entries.GetDomains());

                if (defn == null)
                {
                    // Retried with null domains. A hit means the trait exists but not for the
                    // given domains, which is what the error below reports.
                    defn = processor.Mgr.GetTraitDefn(PluginId.ANY, processor.TraitName, null);

                    if (defn == null)
                    {
                        processor.ShowError("Trait {0} not defined", processor.TraitName);
                    }
                    else
                    {
                        processor.ShowError("Invalid domain specified for trait {0}", processor.TraitName);
                        processor.ShowError("Valid domains are: {0}", String.Join(", ", defn.Domains.ValidDomains));
                    }

                    return false;
                }

                // we know the defn. We can now load all the Traits for 
                // the particular plugin that is associated with the trait.
                processor.DS.LoadTraits(defn.PluginId);

                // The old value is captured before SetTraitValue so the message can show both
                // values. Null means no value existed for these entries.
                TraitValue oldTraitValue = processor.Mgr.GetTraitValue(defn, processor.Entries);
                string oldValue = "";
                if (oldTraitValue != null)
                {
                    oldValue = oldTraitValue.Defn.IsMasked ? "<hidden_value>" : oldTraitValue.Value;
                }

                bool changed = processor.Mgr.SetTraitValue(defn, processor.Entries, processor.CommandValue);
                // An empty entry collection comes from -global.
                string entriesStr = (processor.Entries.Count == 0) ? "global" : processor.Entries.ToString();

                if (changed)
                {
                    // Saved only when the manager reports a change, so an unchanged value writes
                    // nothing.
                    processor.DS.SaveTraits();

                    // Read back after saving to show the stored value rather than the text given.
                    TraitValue newValue = processor.Mgr.GetTraitValue(defn, processor.Entries);
                    string newValueStr = newValue.Defn.IsMasked ? "<hidden_value>" : newValue.Value;

                    if (oldTraitValue == null)
                    {
                        processor.ShowOutput("{0}: Added '{1}' {2}", processor.TraitName, newValueStr, entriesStr);
                    }
                    else
                    {
                        processor.ShowOutput("{0}: Changed '{1}' to '{2}' {3}", processor.TraitName, oldValue, newValueStr, entriesStr);
                    }
                }
                else
                {
                    processor.ShowOutput("{0}: Value unchanged from '{1}' {2}", processor.TraitName, oldValue, entriesStr);
                }

                return true;
            }
            catch (ApplicationException e)
            {
                // ApplicationException is reported as a plain message and the command fails; other
                // exceptions reach the handler in Main.
                processor.ShowError("{0}", e.Message);
                return false;
            }
		}
	}


	/// <summary>
	/// Implements 'erase' command
	/// </summary>
	public class EraseCommand : TraitToolCommand
	{
		/// <summary>
		/// Command usage
		/// </summary>
		public override string Desc
		{
			get { return "Erase the value of a trait"; }
		}


		/// <summary>
		/// Indicates that command has argument
		/// </summary>
		public override bool HasArgument
		{
			get { return false; }
		}


		/// <summary>
		/// Executes command
		/// </summary>
        public override bool Execute(CmdLineProcessor processor)
		{
            if (processor.Entries == null)
            {
                processor.ShowError("No domains defined");
                return false;
            }

            if (processor.TraitName == null)
            {
                processor.ShowError("No trait name defined");
                return false;
            }


            try
            {
                TraitDefn defn = processor.Mgr.GetTraitDefn(PluginId.ANY, processor.TraitName, processor.Entries.GetDomains());

                if (defn == null)
                {
                    defn = processor.Mgr.GetTraitDefn(PluginId.ANY, processor.TraitName, null);

                    if (defn == null)
                    {
                        processor.ShowError("Trait {0} not defined", processor.TraitName);
                    }
                    else
                    {
                        processor.ShowError("Invalid domain specified for trait {0}", processor.TraitName);
                        processor.ShowError("Valid domains are: {0}", String.Join(", ", defn.Domains.ValidDomains));
                    }

                    return false;
                }

                // we know the defn. We can now load all the Traits for 
                // the particular plugin that is associated with the trait.
                processor.DS.LoadTraits(defn.PluginId);

                TraitValue oldTraitValue = processor.Mgr.GetTraitValue(defn, processor.Entries);
                string entriesStr = (processor.Entries.Count == 0) ? "global" : processor.Entries.ToString();

                // Erasing a value that does not exist is an error (exit code Cmd), not a "Not
                // removed" message.
                if (oldTraitValue == null)
                {
                    processor.ShowError("Trait {0} does not exist for {1}", processor.TraitName, entriesStr);
                    return false;
                }


                bool erased = processor.Mgr.EraseTraitValue(defn, processor.Entries);

                if (erased)
                {
                    // Saved only after a successful erase.
                    processor.DS.SaveTraits();
                    processor.ShowOutput("{0}: Removed from {1}", processor.TraitName, entriesStr);
                }
                else
                {
                    processor.ShowOutput("{0}: Not removed from {1}", processor.TraitName, entriesStr);
                }


                return true;
            }
            catch (ApplicationException e)
            {
                processor.ShowError("{0}", e.Message);
                return false;
            }
		}
	}
}
