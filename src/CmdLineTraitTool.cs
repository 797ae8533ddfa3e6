/*
 * Registers the schedule-days trait type, then drives a CmdLineProcessor through Init, ProcessArgs
 * and ExecuteCommand in that order, stopping at the first stage that fails. Each stage ends the
 * process with its own exit code. Any exception that escapes is reported to standard error and
 * ends the process with the Unexpected code.
 */
using System;
using System.Security.Cryptography;

using TraitTool.Data;
using TraitTool.Traits;
using TraitTool.CLI;

namespace TraitTool
{
	/// <summary>
	/// Command line tool to manage TraitTool's trait database
	/// </summary>
	internal class CmdLineTraitTool
    {
        /// <summary>
        /// Init rejects the database unless its reported server version equals this string exactly.
        /// </summary>
        public const string SERVER_DB_VERSION = "5.0";
        /// <summary>
        /// Names the embedded resource holding the trait definitions, which Init loads from this
        /// program's assembly.
        /// </summary>
        public const string TRAIT_DEFN_RESOURCE_NAME = "TraitTool.TraitDefns.xml";

        /// <summary>
        /// Main method
        /// </summary>
        [STAThread]
        static void Main( string[] args )
		{
            try
            {
                // Registered before the processor is created, under the same name that
                // ScheduleDaysTraitType reports.
                TraitTypeFactory.RegisterTraitType("scheduledays", typeof(ScheduleDaysTraitType));

                CmdLineProcessor processor = new CmdLineProcessor();

                // Initialize
                if (!processor.Init(TRAIT_DEFN_RESOURCE_NAME, SERVER_DB_VERSION))
                {
                    // Can't do anything if init failed.
                    Environment.Exit((int) ExitCodes.Config);
                }

                if (!processor.ProcessArgs(args))
                {
                    // process command line arguments failed, issue usage message
                    processor.Usage();
                    // Environment.Exit ends the process, so no later stage runs after a failed
                    // one.
                    Environment.Exit((int)ExitCodes.Args);
                }

                if (!processor.ExecuteCommand())
                {
                    Environment.Exit((int)ExitCodes.Cmd);
                }

                // all good!
                Environment.Exit((int)ExitCodes.OK);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine("Unexpected error occurred: " + x.Message);
                Environment.Exit((int)ExitCodes.Unexpected);
            }
		}

        /// <summary>
        /// Process exit codes: OK is zero, and each failing stage has its own nonzero value.
        /// </summary>
        private enum ExitCodes
        {
            OK=0,
            Args=1,
            Cmd=2,
            Config=3,
            Unexpected=4
        }
	}

    #region ScheduleDaysTraitType
    /// <summary>
    /// Trait type for schedule days
    /// </summary>
    public class ScheduleDaysTraitType : EnumTraitType
    {
        public ScheduleDaysTraitType(System.Collections.Specialized.StringDictionary typeParams) : base(typeParams)
        {
        }

        public override Type EnumType
        {
            // Binds this trait type to the ScheduleDays enumeration.
            get { return typeof(ScheduleDays); }
        }

        public override String Name { get { return "scheduledays"; } }
    }
    #endregion
}
