/*
 * Stands for the absence of an object. Every id or name lookup returns one shared entry with id -1
 * and name "None", created once in the constructor.
 */
namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for NullDomain.
	/// </summary>
	public class NullDomain : IObjectDomain
	{
		public NullDomain()
		{
			nullId_ = new ObjectDomainEntry(this,NULL_OBJECT_ID,VALUE);
		}
		public const string NAME = "Null";
		public const int NULL_OBJECT_ID = -1;

		public const string VALUE = "None";

		public string DomainName
		{
			get
			{
				return NAME;
			}
		}
		public ObjectDomainEntry FindById(int id)
		{
			return nullId_;
		}
		public ObjectDomainEntry FindByName(string name)
		{
			return nullId_;
		}

		public ObjectDomainEntryCollection FindByPattern(string pattern)
		{
			ObjectDomainEntryCollection objCol = new ObjectDomainEntryCollection();
			// Besides "*", any case-insensitive prefix of None matches, such as "no"; "nonex" does
			// not.
			if(pattern == "*" || string.Compare(VALUE,0,pattern,0,pattern.Length,true) == 0)
			{
				objCol.Add(nullId_);
			}
			return objCol;
		}
		public bool Matches(IObjectDomain other)
		{
			return other.DomainName == NAME;
		}

		public ObjectDomainEntry NullId
		{
			get
			{
				return nullId_;
			}
		}
		private ObjectDomainEntry nullId_;
	}
}
