/*
 * Holds the entries a caller has chosen and maps them back onto the domain slots a trait expects.
 */
using System;
using System.Collections;
using System.Text;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for ObjectDomainEntryCollection.
	/// </summary>
	public class ObjectDomainEntryCollection : CollectionBase
	{
		public ObjectDomainEntry this[int index]
		{
			get
			{
				return ((ObjectDomainEntry) List[index]);
			}
			set
			{
				List[index] = value;
			}
		}
		public int Add(ObjectDomainEntry entry)
		{
			return List.Add(entry);
		}
		public int IndexOf(ObjectDomainEntry entry)
		{
			return List.IndexOf(entry);
		}
		public void Insert(int index, ObjectDomainEntry entry)
		{
			List.Insert(index, entry);
		}
		public void Remove(ObjectDomainEntry entry)
		{
			List.Remove(entry);
		}
		public bool Contains(ObjectDomainEntry entry)
		{
			return List.Contains(entry);
		}
		/// <summary>
		/// Adds one domain per entry in entry order, so two entries of the same domain give that
		/// domain twice.
		/// </summary>
		public ObjectDomainCollection GetDomains()
		{
			ObjectDomainCollection domains = new ObjectDomainCollection();
			foreach(ObjectDomainEntry entry in List)
			{
				domains.Add(entry.Domain);
			}
			return domains;
		}
		/// <summary>
		/// The first entry whose domain name matches wins. When none matches,
		/// ObjectDomainManager.NullId is returned in place of null, so a slot with no chosen entry
		/// falls back to that entry.
		/// </summary>
		public ObjectDomainEntry GetEntryForDomain(IObjectDomain domain)
		{
			foreach(ObjectDomainEntry entry in List)
			{
				if(entry.Domain.Matches(domain))
					return entry;
			}
			return ObjectDomainManager.NullId;
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(ObjectDomainEntry de in this)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					sb.Append(',');
				}
				sb.Append(de);
			}
			return sb.ToString();
		}

	}
}
