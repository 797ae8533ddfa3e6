/*
 * Runs query builders against the configured database through OLE DB data adapters, filling or
 * updating named tables of a TraitToolDataSet; each call reads a fresh DbConfig and uses its own
 * connection.
 */
using System.Data.OleDb;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for DbTraitToolDataSource.
	/// </summary>
	public class DbTraitToolDataSource : ITraitToolDataSource
	{
		public void LoadData(TraitToolDataSet ds, AbstractQueryBuilder query)
		{
			OleDbDataAdapter dataAdapter;

			using (OleDbConnection connection = getConnection(out dataAdapter))
			{
				OleDbCommand cmd = connection.CreateCommand();
				// No ORDER BY is sent; callers sort rows locally with the builder's clause.
				cmd.CommandText = query.GetSqlStatement(false);
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(ds, query.TableName);
			}			
		}

		public void SaveData(TraitToolDataSet ds, string tableName)
		{
			OleDbDataAdapter dataAdapter;

			using (OleDbConnection connection = getConnection(out dataAdapter))
			{
				OleDbCommand cmd = connection.CreateCommand();
				cmd.CommandText = "SELECT * FROM " + tableName;
				dataAdapter.SelectCommand = cmd;
                // The command builder attaches itself to the adapter and derives insert, update
                // and delete commands from the SELECT * schema, which Update needs to write
                // changed rows.
                new OleDbCommandBuilder(dataAdapter);
                dataAdapter.Update(ds, tableName);
			}                     
		}

		private OleDbConnection getConnection(out OleDbDataAdapter adapter)
		{
            DbConfig dbConfig = new DbConfig();
            OleDbConnection connection = new OleDbConnection(dbConfig.ConnectionString);
			adapter = new OleDbDataAdapter("", connection);
			return connection;
		}

	}
}
