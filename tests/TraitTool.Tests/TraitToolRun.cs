using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace TraitTool.Tests
{
	/// <summary>
	/// A new temporary folder holding a BESMgmt.db made from stubs/BESMgmt.sql, with three users
	/// and a server, in which TraitTool.exe runs under mono as a user starts it. HOME and
	/// MONO_REGISTRY_PATH point inside the folder, so the machine's registry is never touched.
	/// </summary>
	public class TraitToolRun : IDisposable
	{
		public readonly string Dir;
		public string Output;
		public string Error;
		public string PathPrefix = "";

		public TraitToolRun() : this("BESMgmt")
		{
		}

		public TraitToolRun(string databaseName)
		{
			Dir = Path.Combine(Path.GetTempPath(), "traittool-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Dir);
			if (databaseName == null)
				return;
			Sql(databaseName, File.ReadAllText(Stubs("BESMgmt.sql")));
			foreach (object[] user in new object[][] { new object[] { 1, "alice@example.com" }, new object[] { 2, "albert@example.com" }, new object[] { 3, "bob@example.com" } })
				Sql(databaseName, "INSERT INTO UserConfig VALUES (@p0, @p1)", user);
			Sql(databaseName, "INSERT INTO ServerConfig VALUES (@p0, @p1)", 1, "SRV01");
		}

		/// <summary>
		/// A path in the stubs/ folder of the checkout that holds the tests.
		/// </summary>
		public static string Stubs(string name)
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
				dir = dir.Parent;
			return Path.Combine(dir.FullName, "stubs", name);
		}

		/// <summary>
		/// Runs SQL on BESMgmt.db with the values as parameters @p0, @p1, ... and gives the first
		/// column of the first row.
		/// </summary>
		public object Sql(string sql, params object[] values)
		{
			return Sql("BESMgmt", sql, values);
		}

		public object Sql(string databaseName, string sql, params object[] values)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Dir, databaseName + ".db")))
			{
				connection.Open();
				SqliteCommand cmd = connection.CreateCommand();
				cmd.CommandText = sql;
				for (int i = 0; i < values.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i, values[i]);
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>
		/// Runs TraitTool.exe with the arguments and gives its exit code; Output and Error hold what
		/// it printed.
		/// </summary>
		public int Run(params string[] args)
		{
			return Start("mono", new string[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraitTool.exe") }.Concat(args));
		}

		/// <summary>
		/// Runs a program in the folder, with the environment that Run gives TraitTool.exe.
		/// </summary>
		public int Start(string program, IEnumerable<string> args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(program, string.Join(" ", args.Select(a => "\"" + a + "\"")));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.WorkingDirectory = Dir;
			psi.EnvironmentVariables["HOME"] = Path.Combine(Dir, "home");
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "registry");
			psi.EnvironmentVariables["PATH"] = PathPrefix + Environment.GetEnvironmentVariable("PATH");
			using (Process process = Process.Start(psi))
			{
				var error = process.StandardError.ReadToEndAsync();
				Output = process.StandardOutput.ReadToEnd();
				Error = error.Result;
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		public void Dispose()
		{
			Directory.Delete(Dir, true);
		}
	}
}
