/*
 * Fixes the three domain slots a trait is keyed by and the list of scope names under which it may
 * be set. A slot given as null is stored as ObjectDomainManager.NullDomain. Matching is handed to
 * the domain collection.
 */
using System.Collections;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitDefnDomains.
	/// </summary>
	public class TraitDefnDomains
	{
		public TraitDefnDomains():this(null,null,null)
		{
		}
		public TraitDefnDomains(IObjectDomain primaryDomain):this(primaryDomain,null,null)
		{
		}
		public TraitDefnDomains (IObjectDomain primaryDomain,IObjectDomain secondaryDomain):this(primaryDomain,secondaryDomain,null)
		{
		}
		public TraitDefnDomains(IObjectDomain primaryDomain,IObjectDomain secondaryDomain,IObjectDomain tertiaryDomain)
		{
			domains_ = new ObjectDomainCollection();
			domains_.Add(primaryDomain!=null? primaryDomain:  ObjectDomainManager.NullDomain);
			domains_.Add(secondaryDomain!=null? secondaryDomain:  ObjectDomainManager.NullDomain);
			domains_.Add(tertiaryDomain!=null? tertiaryDomain:  ObjectDomainManager.NullDomain);

			ArrayList validDomains = new ArrayList();

			// Global is offered only when each of the three slots is empty or an OptionalDomain,
			// so one required domain rules out a global setting.
			if(primaryDomain is OptionalDomain || primaryDomain == null)
				if(secondaryDomain is OptionalDomain || secondaryDomain == null)
					if(tertiaryDomain is OptionalDomain || tertiaryDomain == null)
						validDomains.Add("Global");
			// Domain names follow in slot order; slots (optional, none, none) give Global followed
			// by that domain's name. Empty slots add no name.
			if(primaryDomain!=null)
				validDomains.Add(primaryDomain.DomainName);
			if(secondaryDomain !=null)
				validDomains.Add(secondaryDomain.DomainName);
			if(tertiaryDomain !=null)
				validDomains.Add(tertiaryDomain.DomainName);

			validDomains_ = (string[]) validDomains.ToArray(typeof(string));
		}
		public bool Matches(ObjectDomainCollection domainsToMatch)
		{
			return domains_.Matches(domainsToMatch);
		}
		public IObjectDomain PrimaryDomain
		{
			get
			{
				return domains_[0];
			}
		}
		public IObjectDomain SecondaryDomain
		{
			get
			{
				return domains_[1];
			}
		}
		public IObjectDomain TertiaryDomain
		{
			get
			{
				return domains_[2];
			}
		}
		public string[] ValidDomains
		{
			get
			{
				return validDomains_;
			}
		}

		

		private ObjectDomainCollection domains_;
		private string[] validDomains_;

	}
}
