/*
 * Queries all columns of the ServerDBVersion table sorted newest first by CreateDateTime, so the
 * first sorted row is the latest version entry.
 */
using System.Data.SqlClient;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for ServerDBVersionQueryBuilder.
	/// </summary>
	public class ServerDBVersionQueryBuilder : AbstractQueryBuilder
	{
        public ServerDBVersionQueryBuilder()
        {
            sbSort_.Append("CreateDateTime DESC");
        }

        public override string TableName
        {
            get { return "ServerDBVersion"; }
        }

        public override string[] Columns
        {
            get { return new string[] { "*" }; }
        }
    }
}
