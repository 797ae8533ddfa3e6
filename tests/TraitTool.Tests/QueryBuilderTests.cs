/*
 * Checks the SQL text TraitQueryBuilder makes for reading trait rows, and the statements of two
 * fixed builders. GetWhereClause and GetOrderByClause return bare clauses, which GetSqlStatement
 * joins to SELECT * FROM the table, leaving out whatever is empty.
 */
using TraitTool.Data;
using Xunit;

namespace TraitTool.Tests
{
	public class QueryBuilderTests
	{
		const int NULL = TraitManagerConstants.NULL_OBJECT_ID;
		const int ANY = TraitManagerConstants.ANY_OBJECT_ID;
		const int ANY_OR_NULL = TraitManagerConstants.ANY_OR_NULL_OBJECT_ID;

		/// <summary>
		/// Per object column: NULL gives IS NULL, ANY gives IS NOT NULL, and ANY_OR_NULL gives no
		/// condition but sorts DESC. A real id gives =id, or with fallback '=id OR IS NULL' sorted
		/// DESC, which in SQLite puts NULL after the set id. ANY sorts ASC. Plugin ANY drops the
		/// plugin condition and adds PluginId ASC. Any ANY_TRAIT_ID in the list drops the trait
		/// condition, and several ids are ORed.
		/// </summary>
		[Theory]
		[InlineData(PluginId.LOGGING, new int[] { 2 }, 7, NULL, NULL, false,
			"PluginId=5 AND TraitId=2 AND (TertiaryObjectId IS NULL) AND (SecondaryObjectId IS NULL) AND (PrimaryObjectId=7)", "")]
		[InlineData(PluginId.LOGGING, new int[] { 2 }, 7, NULL, NULL, true,
			"PluginId=5 AND TraitId=2 AND (TertiaryObjectId IS NULL) AND (SecondaryObjectId IS NULL) AND (PrimaryObjectId=7 OR PrimaryObjectId IS NULL)", "PrimaryObjectId DESC")]
		[InlineData(PluginId.ANY, new int[] { TraitManagerConstants.ANY_TRAIT_ID }, ANY_OR_NULL, ANY_OR_NULL, ANY_OR_NULL, false,
			"", "PluginId ASC, TertiaryObjectId DESC, SecondaryObjectId DESC, PrimaryObjectId DESC")]
		[InlineData(PluginId.ANY, new int[] { 3 }, ANY, ANY_OR_NULL, 4, true,
			"TraitId=3 AND (TertiaryObjectId=4 OR TertiaryObjectId IS NULL) AND (PrimaryObjectId IS NOT NULL)", "PluginId ASC, TertiaryObjectId DESC, SecondaryObjectId DESC, PrimaryObjectId ASC")]
		[InlineData(PluginId.ANY, new int[] { 4, 5 }, NULL, NULL, NULL, false,
			"(TraitId=4 OR TraitId=5) AND (TertiaryObjectId IS NULL) AND (SecondaryObjectId IS NULL) AND (PrimaryObjectId IS NULL)", "PluginId ASC")]
		[InlineData(PluginId.BAS, new int[] { 4, 5 }, ANY_OR_NULL, ANY_OR_NULL, ANY_OR_NULL, false,
			"PluginId=0 AND (TraitId=4 OR TraitId=5)", "TertiaryObjectId DESC, SecondaryObjectId DESC, PrimaryObjectId DESC")]
		[InlineData(PluginId.BAS, new int[] { 4, TraitManagerConstants.ANY_TRAIT_ID }, ANY_OR_NULL, ANY_OR_NULL, 1, false,
			"PluginId=0 AND (TertiaryObjectId=1)", "SecondaryObjectId DESC, PrimaryObjectId DESC")]
		public void TraitQueryFiltersAndSortsEachObjectColumn(PluginId plugin, int[] traitIds, int primary, int secondary, int tertiary, bool withFallback, string where, string orderBy)
		{
			TraitQueryBuilder builder = new TraitQueryBuilder(plugin, traitIds, primary, secondary, tertiary, withFallback);
			Assert.Equal(where, builder.GetWhereClause());
			Assert.Equal(orderBy, builder.GetOrderByClause());
		}

		[Fact]
		public void SqlStatementLeavesOutEmptyPartsAndSortsOnlyWhenAsked()
		{
			// This overload takes a single trait id. GetSqlStatement(false) leaves out ORDER BY.
			TraitQueryBuilder exact = new TraitQueryBuilder(PluginId.BAS, 5, 7, NULL, NULL, true);
			string where = " WHERE PluginId=0 AND TraitId=5 AND (TertiaryObjectId IS NULL) AND (SecondaryObjectId IS NULL) AND (PrimaryObjectId=7 OR PrimaryObjectId IS NULL)";
			Assert.Equal("SELECT * FROM BASTraits" + where + " ORDER BY PrimaryObjectId DESC", exact.GetSqlStatement(true));
			Assert.Equal("SELECT * FROM BASTraits" + where, exact.GetSqlStatement(false));

			// With no conditions, the WHERE keyword is left out as well.
			TraitQueryBuilder all = new TraitQueryBuilder(PluginId.ANY, TraitManagerConstants.ANY_TRAIT_ID, ANY_OR_NULL, ANY_OR_NULL, ANY_OR_NULL, false);
			Assert.Equal("SELECT * FROM BASTraits ORDER BY PluginId ASC, TertiaryObjectId DESC, SecondaryObjectId DESC, PrimaryObjectId DESC", all.GetSqlStatement(true));
			// Version rows are read newest first by CreateDateTime. The domain lookup selects
			// distinct id and name pairs and has no ORDER BY even when one is asked for.
			Assert.Equal("SELECT * FROM ServerDBVersion ORDER BY CreateDateTime DESC", new ServerDBVersionQueryBuilder().GetSqlStatement(true));
			Assert.Equal("SELECT DISTINCT Id,MailboxSMTPAddr FROM UserConfig", new DomainLookupQueryBuilder("UserConfig", "Id", "MailboxSMTPAddr").GetSqlStatement(true));
		}
	}
}
