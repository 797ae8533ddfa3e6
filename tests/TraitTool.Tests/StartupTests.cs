/*
 * Checks what the program does before any command runs. It refuses a database whose newest version
 * row it does not support, and fails without creating a file when the database is missing. It
 * takes the database name from Mono's file-based registry, and decrypts stored credentials with a
 * key made from the machine name.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TraitTool.Data;
using Xunit;

namespace TraitTool.Tests
{
	public class StartupTests
	{
		/// <summary>
		/// Each row changes the version table before a -global -show, and exit code 3 means an
		/// unsupported version. Versions are read newest first by CreateDateTime, so the 4.0 row
		/// dated 2001 does not stop the run.
		/// </summary>
		[Theory]
		[InlineData("INSERT INTO ServerDBVersion VALUES ('5.1', '5.1.0.3', NULL, '2009-01-01 00:00:00')", 3, "Unsupported server version 5.1")]
		[InlineData("INSERT INTO ServerDBVersion VALUES ('4.0', '4.0.0.9', NULL, '2001-01-01 00:00:00')", 0, "")]
		[InlineData("UPDATE ServerDBVersion SET DisplayVersion = '5.01.0.12'", 3, "Unsupported product version 5.01.0.12")]
		public void NewestDatabaseVersionMustFitTheProgram(string sql, int exitCode, string error)
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				run.Sql(sql);
				Assert.Equal(exitCode, run.Run("-global", "-show"));
				Assert.Equal(error, run.Error.Trim());
			}
		}

		[Fact]
		public void MissingDatabaseIsAnErrorAndNoFileIsMade()
		{
			// Passing null to TraitToolRun leaves no database. The run exits with 4 as an
			// unexpected error, and the connection's FailIfMissing setting keeps SQLite from
			// creating an empty .db file.
			using (TraitToolRun run = new TraitToolRun(null))
			{
				Assert.Equal(4, run.Run("-show"));
				Assert.StartsWith("Unexpected error occurred: ", run.Error);
				Assert.Empty(Directory.GetFiles(run.Dir, "*.db"));
			}
		}

		[Theory]
		[InlineData("<value name=\"DatabaseName\" type=\"string\">Other</value>", null, "")]
		[InlineData("<value name=\"DatabaseName\" type=\"string\">Other</value><value name=\"DBMS\" type=\"string\">db2</value>", null, "")]
		[InlineData("<value name=\"DatabaseName\" type=\"string\">Other</value>", "<value name=\"Login\" type=\"string\">sa</value>", "Unable to Utilize Registry Credentials.")]
		public void RegistryNamesTheDatabase(string machineValues, string userValues, string output)
		{
			// The database is named Other, so -show succeeds only if DatabaseName is read from the
			// registry. A DBMS value does not change that. A user-level Login makes the run print
			// 'Unable to Utilize Registry Credentials.' and carry on.
			using (TraitToolRun run = new TraitToolRun("Other"))
			{
				WriteRegistry(Path.Combine(run.Dir, "registry", "LocalMachine"), DbConfig.DBKEY, machineValues);
				if (userValues != null)
					WriteRegistry(Path.Combine(run.Dir, "home", ".mono", "registry", "CurrentUser"), DbConfig.DBKEY + "\\Auth", userValues);
				Assert.Equal(0, run.Run("-global", "-show"));
				Assert.StartsWith(output, run.Output);
				Assert.EndsWith("LogLevel:int(0,5)", run.Output.Trim());
			}
		}

		[Fact]
		public void StoredCredentialsDecryptUnderTheMachineNameKey()
		{
			// The key is the machine name in lower case, padded with spaces or cut to 32 ASCII
			// bytes. With a zero IV and zero padding, Decrypt must return the login with the
			// padding removed.
			byte[] key = Encoding.ASCII.GetBytes(Environment.MachineName.ToLower().PadRight(32).Substring(0, 32));
			using (RijndaelManaged aes = new RijndaelManaged())
			{
				byte[] login = Encoding.ASCII.GetBytes("dbadmin");
				aes.Padding = PaddingMode.Zeros;
				byte[] encrypted = aes.CreateEncryptor(key, new byte[16]).TransformFinalBlock(login, 0, login.Length);
				Assert.Equal("dbadmin", new AESEncoder().Decrypt(encrypted));
			}
		}

		/// <summary>
		/// Writes values in Mono's registry format, whose folders are the key's names in lower case.
		/// </summary>
		static void WriteRegistry(string store, string key, string values)
		{
			// Mono keeps each registry key as a folder of that path holding values.xml, and
			// backslashes in the key become folder separators.
			string dir = Path.Combine(store, key.ToLower().Replace('\\', '/'));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "values.xml"), "<values>" + values + "</values>");
		}
	}
}
