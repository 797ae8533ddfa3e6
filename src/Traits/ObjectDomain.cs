/*
 * Keeps a static, case-insensitive table of named object domains that callers look up by name. The
 * static constructor creates the table and registers the Null domain before any other member runs.
 * UnregisterDomain refuses to remove that name, so Null stays registered. RegisterDefaultDomains
 * fills the table, some domains from a data set, and UnregisterDefaultDomains removes those names
 * again. Optional wraps a domain so that it also accepts the null entry.
 */
using System;
using System.Collections;

namespace TraitTool.Traits
{
	public interface IObjectDomain
	{
		string DomainName { get; }
		ObjectDomainEntry FindById(int Id);
		ObjectDomainEntry FindByName(string Name);
		ObjectDomainEntryCollection FindByPattern(string NamePattern);
		bool Matches(IObjectDomain other);
	}

	public class ObjectDomainManager
	{
		private static Hashtable		domains_;

		public static IObjectDomain FindDomain(string domainName)
		{
			// Unknown names give null instead of throwing, and because the table ignores case,
			// "null" finds the Null domain.
			if	(domains_.ContainsKey(domainName))
			{
				return (IObjectDomain) domains_[domainName];
			}
			else
			{
				return null;
			}
		}

		public static string[] KnownDomains()
		{
			ArrayList output = new ArrayList(domains_.Keys);
			return (string[]) output.ToArray(typeof(string));
		}

		public static IObjectDomain Optional(IObjectDomain domain)
		{
			// Domains that are already optional, and the Null domain itself, come back unchanged,
			// so wrapping never nests.
			if	((domain is OptionalDomain) || (domain is NullDomain))
			{
				return domain;
			}
			else
			{
				return new OptionalDomain(domain);
			}
		}

		public static void RegisterDomain(IObjectDomain domain)
		{
			// A duplicate name throws rather than replacing the entry, so to swap a domain,
			// unregister it first.
			if	(domains_.ContainsKey(domain.DomainName))
			{
				throw new ApplicationException("Attempt to register existing domain: " + domain.DomainName);
			}
			else
			{
				domains_[domain.DomainName] = domain;
			}
		}

		public static void UnregisterDomain(string domainName)
		{
			// The comparison ignores case like the table does, so "NULL" is protected too.
			// Removing a name that is absent does nothing.
			if	(String.Compare(domainName, "Null", true) != 0)		// Special domain cannot be unregistered
			{
				domains_.Remove(domainName);
			}
		}

		static ObjectDomainManager()
		{
			// We don't care about case, because data values are not case sensitive
			domains_ = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());

			// Mandatory domains
			RegisterDomain(new NullDomain());
		}

		public static void RegisterDefaultDomains(Data.TraitToolDataSet ds)
		{
			ServerDomain.Register(ds);
			UserDomain.Register(ds);
			HostDomain.Register(ds);
			GroupDomain.Register(ds);
			BASServerDomain.Register(ds);
			AgentDomain.Register();
			HardwareIDValueDomain.Register();
			HardwareIDSignDomain.Register();
		}

		/// <summary>
		/// Each name is removed on its own, so the order does not matter, and a name that was never
		/// registered is skipped quietly.
		/// </summary>
		public static void UnregisterDefaultDomains() {
			UnregisterDomain("Agent");
			UnregisterDomain("Host");
			UnregisterDomain("User");
			UnregisterDomain("Server");
			UnregisterDomain("Group");
			UnregisterDomain("HardwareIDValue");
			UnregisterDomain("HardwareIDSign");
			UnregisterDomain("BASServer");
		}

		static public NullDomain NullDomain
		{
			get
			{
				return (NullDomain) FindDomain("Null");
			}
		}

		static public ObjectDomainEntry NullId
		{
			get
			{
				return NullDomain.NullId;
			}
		}
	}
}
