/*
 * Runs the whole program through TraitToolRun for each command: help, show, list, set and erase.
 * It checks exit codes, printed lines and the rows left in BASTraits. Output holds only the latest
 * Run's text, as the second -show assertion shows. Sql runs a statement on the run's database and
 * returns one value.
 */
using Xunit;

namespace TraitTool.Tests
{
	/// <summary>
	/// One run of each command of TraitTool.exe, as a user types it.
	/// </summary>
	public class CommandTests
	{
		[Fact]
		public void HelpPrintsUsageWithEveryDomainAndCommand()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// Help exits with 1, not 0. Its usage names every domain option and the four
				// commands, but not -null.
				Assert.Equal(1, run.Run("-help"));
				foreach (string option in new string[] { "-global", "-user <name>", "-group <name>", "-server <name>", "-host <name>", "-basserver <name>", "-agent <name>", "-hardwareidvalue <name>", "-hardwareidsign <name>", "-erase | -list | -set <value> | -show" })
					Assert.Contains(option, run.Output);
				Assert.DoesNotContain("-null", run.Output);
			}
		}

		[Fact]
		public void ShowPrintsVisibleDefinitionsForTheDomains()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// With no domain, -show lists the visible definitions of every domain. With
				// -global it lists only those valid globally.
				Assert.Equal(0, run.Run("-show"));
				Assert.Equal(new string[] { "AutoBackupEnabled:bool", "LogLevel:int(0,5)", "SyncDays:scheduledays", "MailSignature:string(1,200)", "AdminPassword:string", "ProxyPassword:string", "MaxAgentUsers:int(1,2000)", "DeviceBlocked:bool" }, Lines(run.Output));
				Assert.Equal(0, run.Run("-global", "-show"));
				Assert.Equal(new string[] { "AutoBackupEnabled:bool", "LogLevel:int(0,5)" }, Lines(run.Output));
			}
		}

		[Fact]
		public void ListPrintsStoredValuesOfTheUser()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// Plugin 3, trait 3 and primary object 3 are the row that -user bob -trait
				// SyncDays writes, as the set test's query shows. The stored 62 lists as Weekdays.
				run.Sql("INSERT INTO BASTraits (PluginId, TraitId, PrimaryObjectId, Value, MetaDataSetPlugInId) VALUES (@p0, @p1, @p2, @p3, -1)", 3, 3, 3, "62");
				Assert.Equal(0, run.Run("-user", "bob", "-list"));
				Assert.Equal(new string[] { "SyncDays:Weekdays" }, Lines(run.Output));
				Assert.Equal(0, run.Run("-user", "alice", "-list"));
				// A user with no rows prints nothing and still exits with 0.
				Assert.Equal("", run.Output);
			}
		}

		[Fact]
		public void SetAddsThenChangesTheStoredValue()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				Assert.Equal(0, run.Run("-user", "bob", "-trait", "SyncDays", "-set", "weekdays"));
				// The value is normalised: 'weekdays' is echoed as Weekdays and stored as 62.
				Assert.Equal("SyncDays: Added 'Weekdays' User:bob@example.com(3)", run.Output.Trim());
				Assert.Equal("62", run.Sql("SELECT Value FROM BASTraits WHERE PluginId = 3 AND TraitId = 3 AND PrimaryObjectId = 3"));
				Assert.Equal(0, run.Run("-user", "bob", "-trait", "SyncDays", "-set", "daily"));
				Assert.Equal("SyncDays: Changed 'Weekdays' to 'Daily' User:bob@example.com(3)", run.Output.Trim());
				// group_concat over every row of trait 3 gives just 127, so the change updated the
				// one row instead of adding a second.
				Assert.Equal("127", run.Sql("SELECT group_concat(Value) FROM BASTraits WHERE TraitId = 3"));
			}
		}

		[Fact]
		public void EraseRemovesTheValueOnce()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				Assert.Equal(0, run.Run("-server", "SRV01", "-trait", "LogLevel", "-set", "3"));
				Assert.Equal(0, run.Run("-server", "SRV01", "-trait", "LogLevel", "-erase"));
				Assert.Equal("LogLevel: Removed from Server:SRV01(1)", run.Output.Trim());
				// 0L because the count comes back as a 64-bit integer.
				Assert.Equal(0L, run.Sql("SELECT count(*) FROM BASTraits WHERE TraitId = 2"));
				// A second erase finds no row, so it exits with 2 and names the trait and the
				// object in the error.
				Assert.Equal(2, run.Run("-server", "SRV01", "-trait", "LogLevel", "-erase"));
				Assert.Contains("Trait LogLevel does not exist for Server:SRV01(1)", run.Error);
			}
		}

		/// <summary>
		/// Splits on both CR and LF and drops empty entries, so comparisons do not depend on the
		/// line ending or a trailing newline.
		/// </summary>
		public static string[] Lines(string text)
		{
			return text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
