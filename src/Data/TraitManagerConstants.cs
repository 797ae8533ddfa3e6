namespace TraitTool.Data
{
	/// <summary>
	/// TraitManagerConstants.
	/// </summary>
	public class TraitManagerConstants
	{
		/// <summary>
		/// item has a value for all possible key values
		/// </summary>
		public const int ANY_TRAIT_ID = -1;

		/// <summary>
		/// item has a value that is NULL, i.e not yet entered by the user
		/// </summary>
		public const int NULL_OBJECT_ID = -1;

		/// <summary>
		/// item has a value for any ID, but not NULL
		/// </summary>
		public const int ANY_OBJECT_ID = -2;

		/// <summary>
		/// item has a value for any id, including null.
		/// </summary>
		public const int ANY_OR_NULL_OBJECT_ID = -3;
	}

}
