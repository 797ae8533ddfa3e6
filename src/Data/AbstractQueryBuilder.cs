/*
 * Builds SELECT statements from a table name, a column list and two clause buffers that subclasses
 * fill in their constructors. GetSqlStatement joins them into one query for the database, and the
 * raw WHERE and ORDER BY texts can also be reused as DataTable filter and sort expressions.
 */
using System.Text;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for AbstractQueryBuilder.
	/// </summary>
	public abstract class AbstractQueryBuilder
	{
		protected StringBuilder sbSelect_;
		protected StringBuilder sbSort_;

        protected AbstractQueryBuilder()
        {
            sbSelect_ = new StringBuilder();
            sbSort_ = new StringBuilder();
        }

		public abstract string TableName
		{
			get;
		}

        public virtual string[] Columns
        {
            get { return new string[] { "*" }; }
        }

        public virtual bool IsDistinct
        {
            get { return false; }
        }
        
		public virtual string GetSqlStatement(bool withSort)
		{
            string cols = string.Join(",", Columns);
			StringBuilder sb = new StringBuilder(sbSelect_.Length + sbSort_.Length + cols.Length + 128);
			sb.Append("SELECT ");
            if (IsDistinct)
                sb.Append("DISTINCT ");
            
            sb.Append(cols).Append(" FROM ").Append(TableName);

			if (sbSelect_.Length > 0)
				sb.Append(" WHERE ").Append(sbSelect_.ToString());

			// Passing false leaves sorting to the client, as the data source loader does.
			if (withSort && sbSort_.Length > 0)
				sb.Append(" ORDER BY ").Append(sbSort_);

			return sb.ToString();
		}

		public string GetWhereClause()
		{
			return sbSelect_.ToString();
		}

		public string GetOrderByClause()
		{
			return sbSort_.ToString();
		}
	}
}
