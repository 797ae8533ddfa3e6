/*
 * Extends the typed data set with trait, lookup and version loading through an injected data
 * source. Loads query the database, while FindTrait searches the already loaded BASTraits rows in
 * memory with the same clauses, so LoadTraits must run first for lookups to see data.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for TraitToolDataSet.
	/// </summary>
	public class TraitToolDataSet : BESDataSet
	{
		private ITraitToolDataSource source_;

		public TraitToolDataSet(ITraitToolDataSource source)
		{
			source_ = source;
		}

		public void LoadTraits(PluginId pluginId)
		{
			// Trait ANY_TRAIT_ID and all object ids ANY_OR_NULL_OBJECT_ID add no filter, so every
			// trait row of the plugin is loaded.
			TraitQueryBuilder builder = new TraitQueryBuilder(pluginId, TraitManagerConstants.ANY_TRAIT_ID, TraitManagerConstants.ANY_OR_NULL_OBJECT_ID, TraitManagerConstants.ANY_OR_NULL_OBJECT_ID, TraitManagerConstants.ANY_OR_NULL_OBJECT_ID, false);
			source_.LoadData(this, builder);
		}

		public void SaveTraits()
		{
			source_.SaveData(this, TraitQueryBuilder.TABLENAME);
		}

		public void LoadDomain(string tableName, string idColumn, string nameColumn)
		{
			DomainLookupQueryBuilder builder = new DomainLookupQueryBuilder(tableName, idColumn, nameColumn);
            source_.LoadData(this, builder);
			// A key on the id column is set only if the loaded table has none, which lets rows be
			// found by id.
			if (Tables.Contains(tableName) && Tables[tableName].PrimaryKey.Length == 0)
				Tables[tableName].PrimaryKey = new DataColumn[] { Tables[tableName].Columns[idColumn] };
		}

		/// <summary>
		/// Returns the first row of the sorted in-memory match, or null when none. DataTable
		/// sorting ranks nulls lowest, so a descending fallback column puts an exact object id
		/// ahead of its NULL row.
		/// </summary>
		public BASTraitsRow FindTrait(PluginId pluginId, int traitId, int primaryObjectId, int secondaryObjectId, int tertiaryObjectId, bool withFallback)
		{
			TraitQueryBuilder builder = new TraitQueryBuilder(pluginId, traitId, primaryObjectId, secondaryObjectId, tertiaryObjectId, withFallback);
			BASTraitsRow[] rows = (BASTraitsRow[]) BASTraits.Select(builder.GetWhereClause(), builder.GetOrderByClause());
			if (rows == null || rows.Length == 0)
				return null;
			return rows[0];
		}

		public bool GetServerVersion(out string version, out string displayVersion, out DateTime buildDate)
		{
			version = null;
            displayVersion = null;
			buildDate = DateTime.MinValue;
			ServerDBVersionQueryBuilder builder = new ServerDBVersionQueryBuilder();
			source_.LoadData(this, builder);
			if (Tables.Contains(builder.TableName))
			{
				DataRow[] rows = Tables[builder.TableName].Select("", builder.GetOrderByClause());
				if (rows.Length > 0)
				{
					version = (string)rows[0]["CurrentVersion"];
                    displayVersion = (string)rows[0]["DisplayVersion"];
					if (!rows[0].IsNull("BuildDateTime"))
						buildDate = (DateTime)rows[0]["BuildDateTime"];
				}
				// True means the table was loaded, even with no rows, in which case the outputs
				// keep their defaults.
				return true;
			}
			return false;
		}

		public bool GetBASEncryptionKey(out string key)
		{
			key = null;
			TraitQueryBuilder builder = new TraitQueryBuilder(PluginId.BAS, 91, TraitManagerConstants.NULL_OBJECT_ID, TraitManagerConstants.NULL_OBJECT_ID, TraitManagerConstants.NULL_OBJECT_ID, false);
			source_.LoadData(this, builder);
			if (Tables.Contains(builder.TableName))
			{
                // Filters locally on plugin and trait because the table can also hold rows from
                // earlier loads into this data set.
                string filterClause = TraitQueryBuilder.PLUGINID_COL + "=" + (int)PluginId.BAS+" AND "+TraitQueryBuilder.TRAITID_COL + "=" + 91;
				DataRow[] rows = Tables[builder.TableName].Select(filterClause, builder.GetOrderByClause());
				if (rows.Length > 0)
				{
					key = (string)rows[0]["Value"];
					return true;
				}
			}
			return false;
		}
	}
}
