/*
 * Pairs a domain with an integer id and a display name, where a null name falls back to the id as
 * text. ToString prints Domain:Name(Id), such as User:x(7), or just "None" for the null domain's
 * -1 entry.
 */
namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for ObjectDomainEntry.
	/// </summary>
	public class ObjectDomainEntry
	{
		public ObjectDomainEntry(IObjectDomain domain,int id, string name)
		{
			this.domain_ = domain;
			this.id_ = id;
			this.name_ = name!=null ? name : id.ToString();
		}
		public int Id
		{
			get
			{
				return id_;
			}
		}
		public string Name
		{
			get
			{
				return name_;
			}
		}
		public IObjectDomain Domain
		{
			get
			{
				return domain_;
			}
		}
		public override string ToString()
		{
			if(Domain is NullDomain && Id == NullDomain.NULL_OBJECT_ID)
				return "None";
			return string.Format("{0}:{1}({2})",Domain.DomainName,Name,Id);
		}
		private int id_;
		private string name_;
		private IObjectDomain domain_;
	}
}
