/*
 * Selects distinct id and name column pairs from a caller-named lookup table, with no WHERE or
 * ORDER BY clause.
 */
using System.Data.SqlClient;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for DomainLookupQueryBuilder.
	/// </summary>
	public class DomainLookupQueryBuilder : AbstractQueryBuilder
    {
        private string tableName_;
        private string[] columns_;

        /// <summary>
        /// The id column comes first, e.g. table "T" with columns "Id" and "Name" gives SELECT
        /// DISTINCT Id,Name FROM T.
        /// </summary>
        public DomainLookupQueryBuilder(string tableName, string idColumn, string nameColumn)
        {
            tableName_ = tableName;
            columns_ = new string[] { idColumn, nameColumn };
        }

        public override string TableName
        {
            get { return tableName_; }
        }

        public override string[] Columns
        {
            get { return columns_; }
        }

        public override bool IsDistinct
        {
            get { return true; }
        }
	}
}
