/*
 * Wraps another domain so that the null entry becomes a valid choice next to its own entries. A
 * lookup by the null id or by the name "None" returns the shared null entry, while every other
 * lookup, and the domain name, goes through to the wrapped domain.
 */
namespace TraitTool.Traits
{
	public class OptionalDomain : IObjectDomain
	{
		IObjectDomain		underlyingDomain_;

		public OptionalDomain(IObjectDomain underlyingDomain)
		{
			underlyingDomain_	= underlyingDomain;
		}

		public string DomainName
		{
			get
			{
				return underlyingDomain_.DomainName;
			}
		}

		public ObjectDomainEntry FindById(int id)
		{
			if	(id == NullDomain.NULL_OBJECT_ID)
			{
				return ObjectDomainManager.NullId;
			}
			else
			{
				return underlyingDomain_.FindById(id);
			}
		}

		public ObjectDomainEntry FindByName(string name)
		{
			// This test is exact and case-sensitive, unlike the manager's name table.
			if	(name == "None")
			{
				return ObjectDomainManager.NullId;
			}
			else
			{
				return underlyingDomain_.FindByName(name);
			}
		}

		public bool Matches(IObjectDomain other)
		{
			// The null or optional domain matches any other domain too
			return underlyingDomain_.Matches(other) || ObjectDomainManager.NullDomain.Matches(other);
		}

		public ObjectDomainEntryCollection FindByPattern(string pattern)
		{
			// Build a composite collection
			ObjectDomainEntryCollection col = underlyingDomain_.FindByPattern(pattern);

			ObjectDomainEntryCollection col2 = ObjectDomainManager.NullDomain.FindByPattern(pattern);

			// Entries from the Null domain are appended to the collection the wrapped domain
			// returned, so that collection is changed in place.
			foreach	(ObjectDomainEntry entry in col2)
			{
				col.Add(entry);
			}

			return col;
		}
	}
}
