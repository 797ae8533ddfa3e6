/*
 * Translates a trait lookup by plugin, trait ids and three object ids into a WHERE clause and an
 * ORDER BY clause over BASTraits. The same clauses serve as SQL for loading and as DataTable
 * filter and sort expressions for local lookups. Special negative ids from TraitManagerConstants
 * widen the match or add sort keys instead of equality tests.
 */
using System;
using System.Data.OleDb;
using System.Text;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for TraitQueryBuilder.
	/// </summary>

	public class TraitQueryBuilder : AbstractQueryBuilder
	{
		public const string PLUGINID_COL = "PluginId";
		public const string TRAITID_COL = "TraitId";
		public const string PRIMARYOBJECTID_COL = "PrimaryObjectId";
		public const string SECONDARYOBJECTID_COL = "SecondaryObjectId";
		public const string TERTIARYOBJECTID_COL = "TertiaryObjectId";
		public const string TABLENAME = "BASTraits";

		public TraitQueryBuilder(PluginId pluginId, int traitId, int primaryObjectId, int secondaryObjectId, int tertiaryObjectId, bool withFallback)
		{
			int[] traitIds = new int[] { traitId };
			BuildTraitQuery(pluginId, traitIds, primaryObjectId, secondaryObjectId, tertiaryObjectId, withFallback);
		}

		public TraitQueryBuilder(PluginId pluginId, int[] traitIds, int primaryObjectId, int secondaryObjectId, int tertiaryObjectId, bool withFallback)
		{
			BuildTraitQuery(pluginId, traitIds, primaryObjectId, secondaryObjectId, tertiaryObjectId, withFallback);
		}

		public override string TableName
		{
			get { return TABLENAME; }
		}

		/// <summary>
		/// Example: plugin p, trait 7, tertiary and secondary NULL_OBJECT_ID and primary 10 with
		/// fallback give WHERE PluginId=p AND TraitId=7 AND (TertiaryObjectId IS NULL) AND
		/// (SecondaryObjectId IS NULL) AND (PrimaryObjectId=10 OR PrimaryObjectId IS NULL) and
		/// ORDER BY PrimaryObjectId DESC.
		/// </summary>
		private void BuildTraitQuery(PluginId pluginId, int[] traitIds, int primaryObjectId, int secondaryObjectId, int tertiaryObjectId, bool withFallback)
		{
			if (pluginId != PluginId.ANY)
				sbSelect_.AppendFormat("{0}={1}", PLUGINID_COL, (int) pluginId);
			else
				AddSortColumn(PLUGINID_COL, SortDirection.Ascending, sbSort_);

			// An empty array or one containing ANY_TRAIT_ID adds no trait test; several ids become
			// an OR group in parentheses.
			if (traitIds.Length > 0 && Array.IndexOf(traitIds, TraitManagerConstants.ANY_TRAIT_ID) < 0)
			{
				if (traitIds.Length == 1)
				{
					if (sbSelect_.Length > 0)
						sbSelect_.Append(" AND ");
					sbSelect_.AppendFormat("{0}={1}", TRAITID_COL, traitIds[0]);
				}
				else if (traitIds.Length > 1)
				{
					if (sbSelect_.Length > 0)
						sbSelect_.Append(" AND (");
					else
						sbSelect_.Append("(");
					for (int s = 0; s < traitIds.Length; s++)
					{
						if (s > 0)
							sbSelect_.Append(" OR ");
						sbSelect_.AppendFormat("{0}={1}", TRAITID_COL, traitIds[s]);
					}
					sbSelect_.Append(")");
				}
			}

			// Tertiary is added first, so its sort key outranks secondary and primary when several
			// columns are sorted.
			AddObjectConstraint(TERTIARYOBJECTID_COL, tertiaryObjectId, withFallback, sbSelect_, sbSort_);
			AddObjectConstraint(SECONDARYOBJECTID_COL, secondaryObjectId, withFallback, sbSelect_, sbSort_);
			AddObjectConstraint(PRIMARYOBJECTID_COL, primaryObjectId, withFallback, sbSelect_, sbSort_);

		}

		private void AddSortColumn(string columnName, SortDirection dir, StringBuilder sbSort)
		{
			if (sbSort.Length > 0)
				sbSort.Append(", ");
			sbSort.Append(columnName).Append(" ").Append(dir == SortDirection.Ascending ? "ASC" : "DESC");
		}

		/// <summary>
		/// ANY_OR_NULL_OBJECT_ID adds just a descending sort key. Otherwise a bracketed test is
		/// ANDed on: NULL_OBJECT_ID requires NULL, ANY_OBJECT_ID requires non-NULL and sorts
		/// ascending, a real id with fallback accepts that id or NULL and sorts descending, and
		/// without fallback requires the exact id.
		/// </summary>
		private void AddObjectConstraint(string columnName, int id, bool withFallback, StringBuilder sbSelect, StringBuilder sbSort)
		{
			if (id == TraitManagerConstants.ANY_OR_NULL_OBJECT_ID)
			{
				AddSortColumn(columnName, SortDirection.Descending, sbSort);
				return;
			}

			if (sbSelect.Length > 0)
				sbSelect.Append(" AND ");
			sbSelect.Append("(");
			if (id == TraitManagerConstants.NULL_OBJECT_ID)
				sbSelect.AppendFormat("{0} IS NULL", columnName);
			else if (id == TraitManagerConstants.ANY_OBJECT_ID)
			{
				sbSelect.AppendFormat("{0} IS NOT NULL", columnName);
				AddSortColumn(columnName, SortDirection.Ascending, sbSort);
			}
			else if (withFallback)
			{
				sbSelect.AppendFormat("{0}={1} OR {0} IS NULL", columnName, id);
				AddSortColumn(columnName, SortDirection.Descending, sbSort);
			}
			else
				sbSelect.AppendFormat("{0}={1}", columnName, id);
			sbSelect.Append(")");
		}

	}
}
