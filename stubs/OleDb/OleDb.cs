// Stand-in for the OLE DB provider (System.Data.OleDb), which Mono does not implement and whose
// SQL Server database is not to be had here. It hands the calls of DbTraitToolDataSource on to
// Mono.Data.Sqlite: the database is the SQLite file named by the connection string's Database
// (or DSN) value plus ".db", relative to the working directory. Server, port and credentials are
// not used. Only the members that the program calls are here.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection connection_;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder keys = new DbConnectionStringBuilder();
			keys.ConnectionString = connectionString;
			object database;
			if (!keys.TryGetValue("Database", out database))
				keys.TryGetValue("DSN", out database);
			// FailIfMissing: a missing database is an error, not a new empty file.
			connection_ = new SqliteConnection("Data Source=" + database + ".db;FailIfMissing=True");
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand(connection_.CreateCommand());
		}

		public void Dispose()
		{
			connection_.Dispose();
		}
	}

	public class OleDbCommand
	{
		internal SqliteCommand command_;

		internal OleDbCommand(SqliteCommand command)
		{
			command_ = command;
		}

		public string CommandText
		{
			set { command_.CommandText = value; }
		}
	}

	public class OleDbDataAdapter
	{
		internal SqliteDataAdapter adapter_;

		public OleDbDataAdapter()
		{
			adapter_ = new SqliteDataAdapter();
		}

		public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
		{
			adapter_ = new SqliteDataAdapter(selectCommandText, connection.connection_);
		}

		public OleDbCommand SelectCommand
		{
			set { adapter_.SelectCommand = value.command_; }
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return adapter_.Fill(dataSet, srcTable);
		}

		public int Update(DataSet dataSet, string srcTable)
		{
			return adapter_.Update(dataSet, srcTable);
		}
	}

	public class OleDbCommandBuilder
	{
		/// <summary>
		/// The SQLite builder hooks itself to the adapter and makes its INSERT, UPDATE and DELETE
		/// commands from the SELECT when the adapter updates.
		/// </summary>
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			new SqliteCommandBuilder(adapter.adapter_);
		}
	}
}
