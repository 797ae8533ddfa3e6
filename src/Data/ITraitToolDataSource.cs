/*
 * Plugin id and sort order enums, plus the contract for filling a data set from a query and for
 * writing one named table back.
 */
namespace TraitTool.Data
{
	public enum SortDirection
	{
		Ascending,
		Descending
	}

	public enum PluginId
	{
		/// <summary>
		/// ANY is the one negative value, kept apart from the plugin ids that start at 0 and at
		/// 100.
		/// </summary>
		ANY					=	-1,
		BAS					= 0,
		DISPATCHER			= 1,
		POLICY				= 2,
		SYNCHRONIZATION		= 3,
		ALERT				= 4,
		LOGGING				= 5,
		CONTROLLER			= 6,
		ROUTER				= 7,
		
		EMAIL_EXCHANGE		= 100,
		EMAIL_DOMINO		= 101,
		EMAIL_GROUPWISE		= 102,
		COLLABORATION		= 103,
		ATTACHMENT			= 104,

		MDSS				= 105,
		MDSCS				= 106,
		SIP					= 107,
		APPLICATION         = 108,
		MONITORING          = 109,
		ASCENDENT           = 110,
		ACTIVE_DIRECTORY	= 111
	}

	public interface ITraitToolDataSource
	{
		void LoadData(TraitToolDataSet ds, AbstractQueryBuilder query);

		void SaveData(TraitToolDataSet ds, string tableName);
	}
}
