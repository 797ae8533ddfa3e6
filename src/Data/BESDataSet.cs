/*
 * Defines the in-memory shape of the trait table: a DataSet that creates and registers one typed
 * table, and a typed row whose properties read and write its columns by name. The column names
 * come from TraitQueryBuilder's constants, plus Value and MetaDataSetPlugInId. The table's
 * overrides make NewRow and Select hand out BASTraitsRow objects. A row is made with
 * NewBASTraitsRow, filled through its properties, then added with AddBASTraitsRow.
 */
using System;
using System.Data;

namespace TraitTool.Data
{
	/// <summary>
	/// Typed data set of the management database, holding its BASTraits table. Columns that a
	/// load brings beyond those declared here, such as the table's Id, are added by Fill.
	/// </summary>
	public class BESDataSet : DataSet
	{
		/// <summary>
		/// The only table. The constructor builds it and adds it to Tables, so the BASTraits
		/// property and the Tables collection hold the same object.
		/// </summary>
		private BASTraitsDataTable tableBASTraits_;

		public BESDataSet()
		{
			tableBASTraits_ = new BASTraitsDataTable();
			Tables.Add(tableBASTraits_);
		}

		public BASTraitsDataTable BASTraits
		{
			get { return tableBASTraits_; }
		}

		public class BASTraitsDataTable : DataTable
		{
			/// <summary>
			/// The table takes the name in TraitQueryBuilder.TABLENAME, the table the query builder
			/// selects from (BASTraits in the query tests), so the two names match.
			/// </summary>
			public BASTraitsDataTable() : base(TraitQueryBuilder.TABLENAME)
			{
				Columns.Add(TraitQueryBuilder.PLUGINID_COL, typeof(int));
				Columns.Add(TraitQueryBuilder.TRAITID_COL, typeof(int));
				Columns.Add(TraitQueryBuilder.PRIMARYOBJECTID_COL, typeof(int));
				Columns.Add(TraitQueryBuilder.SECONDARYOBJECTID_COL, typeof(int));
				Columns.Add(TraitQueryBuilder.TERTIARYOBJECTID_COL, typeof(int));
				Columns.Add("Value", typeof(string));
				Columns.Add("MetaDataSetPlugInId", typeof(int));
			}

			public BASTraitsRow NewBASTraitsRow()
			{
				// The cast holds because NewRowFromBuilder below makes every row this table
				// creates a BASTraitsRow.
				return (BASTraitsRow) NewRow();
			}

			public void AddBASTraitsRow(BASTraitsRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Makes Select return arrays of BASTraitsRow.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(BASTraitsRow);
			}

			/// <summary>
			/// DataTable.NewRow calls this. Without it NewRow would build a plain DataRow, and the
			/// cast in NewBASTraitsRow would throw InvalidCastException.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new BASTraitsRow(builder);
			}
		}

		public class BASTraitsRow : DataRow
		{
			internal BASTraitsRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int PluginId
			{
				// Each getter casts the cell directly, so reading a column that holds DBNull
				// throws InvalidCastException. For the three object id columns, call the matching
				// Is...Null method first.
				get { return (int) this[TraitQueryBuilder.PLUGINID_COL]; }
				set { this[TraitQueryBuilder.PLUGINID_COL] = value; }
			}

			public int TraitId
			{
				get { return (int) this[TraitQueryBuilder.TRAITID_COL]; }
				set { this[TraitQueryBuilder.TRAITID_COL] = value; }
			}

			public int PrimaryObjectId
			{
				get { return (int) this[TraitQueryBuilder.PRIMARYOBJECTID_COL]; }
				set { this[TraitQueryBuilder.PRIMARYOBJECTID_COL] = value; }
			}

			public int SecondaryObjectId
			{
				get { return (int) this[TraitQueryBuilder.SECONDARYOBJECTID_COL]; }
				set { this[TraitQueryBuilder.SECONDARYOBJECTID_COL] = value; }
			}

			public int TertiaryObjectId
			{
				get { return (int) this[TraitQueryBuilder.TERTIARYOBJECTID_COL]; }
				set { this[TraitQueryBuilder.TERTIARYOBJECTID_COL] = value; }
			}

			public string Value
			{
				// There is no null check for Value or MetaDataSetPlugInId, so a DBNull in either
				// of them makes its getter throw.
				get { return (string) this["Value"]; }
				set { this["Value"] = value; }
			}

			public int MetaDataSetPlugInId
			{
				get { return (int) this["MetaDataSetPlugInId"]; }
				set { this["MetaDataSetPlugInId"] = value; }
			}

			/// <summary>
			/// Null object ids are kept as DBNull in the row. These checks let a caller test for
			/// that before calling the casting getters.
			/// </summary>
			public bool IsPrimaryObjectIdNull()
			{
				return IsNull(TraitQueryBuilder.PRIMARYOBJECTID_COL);
			}

			public bool IsSecondaryObjectIdNull()
			{
				return IsNull(TraitQueryBuilder.SECONDARYOBJECTID_COL);
			}

			public bool IsTertiaryObjectIdNull()
			{
				return IsNull(TraitQueryBuilder.TERTIARYOBJECTID_COL);
			}
		}
	}
}
