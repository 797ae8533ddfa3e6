/*
 * Runs set and list through the program to check how values are handled. An invalid value is
 * refused with its constraint, and the same value in other case is reported unchanged. A masked
 * value is stored as typed but printed as <hidden_value>. Global and per-server values of one
 * trait are stored and erased separately.
 */
using Xunit;

namespace TraitTool.Tests
{
	public class TraitManagerTests
	{
		[Fact]
		public void SetChecksTheValueAndReportsAnUnchangedOne()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				Assert.Equal(2, run.Run("-server", "SRV01", "-trait", "LogLevel", "-set", "9"));
				// The error joins the rejected value to the type's GetConstraint text.
				Assert.Equal("Value '9' for LogLevel is not valid. Value needs to be integer between 0 and 5", run.Error.Trim());
				Assert.Equal(0, run.Run("-user", "bob", "-trait", "SyncDays", "-set", "weekdays"));
				// WEEKDAYS normalises to the stored Weekdays, so this set changes nothing.
				Assert.Equal(0, run.Run("-user", "bob", "-trait", "SyncDays", "-set", "WEEKDAYS"));
				Assert.Equal("SyncDays: Value unchanged from 'Weekdays' User:bob@example.com(3)", run.Output.Trim());
			}
		}

		[Fact]
		public void MaskedValueIsStoredButNeverPrinted()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				run.Sql("INSERT INTO ServerInstanceV VALUES (@p0, @p1)", 7, "host01");
				Assert.Equal(0, run.Run("-host", "host01", "-trait", "ProxyPassword", "-set", "pw1"));
				Assert.Equal("ProxyPassword: Added '<hidden_value>' Host:host01(7)", run.Output.Trim());
				// Masking only hides output; the row holds the plain text.
				Assert.Equal("pw1", run.Sql("SELECT Value FROM BASTraits WHERE TraitId = 6 AND PrimaryObjectId = 7"));
				Assert.Equal(0, run.Run("-host", "host01", "-list"));
				Assert.Equal("ProxyPassword:<hidden_value>", run.Output.Trim());
			}
		}

		[Fact]
		public void GlobalAndObjectValuesAreKeptApart()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				Assert.Equal(0, run.Run("-global", "-trait", "LogLevel", "-set", "1"));
				Assert.Equal("LogLevel: Added '1' global", run.Output.Trim());
				Assert.Equal(0, run.Run("-server", "SRV01", "-trait", "LogLevel", "-set", "2"));
				Assert.Equal(0, run.Run("-global", "-list"));
				Assert.Equal("LogLevel:1", run.Output.Trim());
				Assert.Equal(0, run.Run("-server", "SRV01", "-list"));
				Assert.Equal("LogLevel:2", run.Output.Trim());
				// Erasing the global value leaves the server's own row in place.
				Assert.Equal(0, run.Run("-global", "-trait", "LogLevel", "-erase"));
				Assert.Equal(0, run.Run("-server", "SRV01", "-list"));
				Assert.Equal("LogLevel:2", run.Output.Trim());
			}
		}
	}
}
