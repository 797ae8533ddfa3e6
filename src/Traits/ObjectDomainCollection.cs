/*
 * Holds a typed list of domains and decides whether two such lists fit each other. Matches
 * succeeds only when every domain on each side finds a domain with the same name on the other
 * side, or is itself named like the null domain. Null slots are therefore ignored in both
 * directions, and order and duplicates do not matter.
 */
using System;
using System.Collections;
using System.Text;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for ObjectDomainCollection.
	/// </summary>
	public class ObjectDomainCollection : CollectionBase
	{
		public IObjectDomain this[int index]
		{
			get
			{
				return ((IObjectDomain) List[index]);
			}
			set
			{
				List[index] = value;
			}
		}
		public int Add(IObjectDomain domain)
		{
			return List.Add(domain);
		}
		public int IndexOf(IObjectDomain domain)
		{
			return List.IndexOf(domain);
		}
		public void Insert(int index, IObjectDomain domain)
		{
			List.Insert(index, domain);
		}
		public void Remove(IObjectDomain domain)
		{
			List.Remove(domain);
		}
		public bool Contains(IObjectDomain domain)
		{
			return List.Contains(domain);
		}
		/// <summary>
		/// Joins each domain's ToString with commas, with no comma before the first one.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(IObjectDomain domain  in this)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					sb.Append(',');
				}
				sb.Append(domain);
			}
			return sb.ToString();
		}
		public bool Matches(ObjectDomainCollection domainsToMatch)
		{
			foreach(IObjectDomain devDomain in this)
			{
				if(!MatchesDomain(devDomain,domainsToMatch))
					return false;
			}
			foreach(IObjectDomain userDomain in domainsToMatch)
			{
				if(!MatchesDomain(userDomain,this))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Tries the available domains first; the null-domain test lets a "Null" slot pass even
		/// when the other list has no counterpart.
		/// </summary>
		private bool MatchesDomain(IObjectDomain domainToMatch,ObjectDomainCollection availDomains)
		{

			foreach(IObjectDomain avail in availDomains)
			{
				if(domainToMatch.Matches(avail))
				{
					return true;
				}
			}
			if(domainToMatch.Matches(ObjectDomainManager.NullDomain))
			{
				return true;
			}
			return false;
		}
	}
}
