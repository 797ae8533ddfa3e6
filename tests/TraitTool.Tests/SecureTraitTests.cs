/*
 * Runs -set on a secure trait for a BAS server. Without the encoder installed, the set fails with
 * 2 and stores nothing. After install.sh puts it into the run's folder, the stored value is Base64
 * of at least 16 bytes and differs from the plain text. Finally, a wrapper script is put first on
 * the path to check that a change re-encrypts and that -list hides the value.
 */
using System;
using System.IO;
using Xunit;

namespace TraitTool.Tests
{
	/// <summary>
	/// -set on a secure trait, through the server's encoder (the stand-in in stubs/bas).
	/// </summary>
	public class SecureTraitTests
	{
		[Fact]
		public void SetEncryptsSecureTraitOnlyWhereTheServerIsInstalled()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// A server row for -basserver to find; the prefix bas01 resolves to it.
				run.Sql("INSERT INTO BASServers VALUES (@p0, @p1)", 4, "bas01.example.com");
				// Each prefix ends in ':' so it can lead a PATH-style list of directories. This
				// one points the runs at the stubs/bas folder.
				run.PathPrefix = TraitToolRun.Stubs("bas") + ":";

				// Before install the encoder cannot find the server. The run says so, prints no
				// 'Value unchanged', exits with 2 and writes no row.
				Assert.Equal(2, run.Run("-basserver", "bas01", "-trait", "AdminPassword", "-set", "s3cret"));
				Assert.Contains("Unable to locate", run.Output);
				Assert.DoesNotContain("Value unchanged", run.Output);
				Assert.Equal("Encryption failed.", run.Error.Trim());
				Assert.Equal(0L, run.Sql("SELECT count(*) FROM BASTraits WHERE TraitId = 5"));

				Assert.Equal(0, run.Start("bash", new string[] { TraitToolRun.Stubs("bas/install.sh"), Path.Combine(run.Dir, "bas") }));
				Assert.Equal(0, run.Run("-basserver", "bas01", "-trait", "AdminPassword", "-set", "s3cret"));
				Assert.Equal("AdminPassword: Added '<hidden_value>' BASServer:bas01.example.com(4)", run.Output.Trim());
				// The stored text must be Base64 that decodes to at least 16 bytes, and must not
				// be the plain password.
				string stored = (string) run.Sql("SELECT Value FROM BASTraits WHERE TraitId = 5");
				Assert.NotEqual("s3cret", stored);
				Assert.True(Convert.FromBase64String(stored).Length >= 16);

				// An encoder that closes its output a while before it exits is still waited for.
				string slow = Path.Combine(run.Dir, "slow", "java.exe");
				Directory.CreateDirectory(Path.GetDirectoryName(slow));
				// The script passes its arguments to the encoder under stubs/bas, then closes
				// standard output with exec >&- and sleeps a second before it exits.
				File.WriteAllText(slow, "#!/bin/sh\n\"" + TraitToolRun.Stubs("bas/java.exe") + "\" \"$@\"\nexec >&-\nsleep 1\n");
				Assert.Equal(0, run.Start("chmod", new string[] { "+x", slow }));
				run.PathPrefix = Path.GetDirectoryName(slow) + ":";
				Assert.Equal(0, run.Run("-basserver", "bas01", "-trait", "AdminPassword", "-set", "other"));
				Assert.Equal("AdminPassword: Changed '<hidden_value>' to '<hidden_value>' BASServer:bas01.example.com(4)", run.Output.Trim());
				// A change stores a new ciphertext, and -list prints the value masked.
				Assert.NotEqual(stored, run.Sql("SELECT Value FROM BASTraits WHERE TraitId = 5"));
				Assert.Equal(0, run.Run("-basserver", "bas01", "-list"));
				Assert.Equal("AdminPassword:<hidden_value>", run.Output.Trim());
			}
		}
	}
}
