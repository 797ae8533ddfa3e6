/*
 * Exposes tables of a shared dataset as named object domains, where each row is an entry with an
 * integer id column and a string name column. The abstract base loads its table through the
 * dataset's LoadDomain during construction. It then answers id, exact-name and name-prefix lookups
 * with DataTable.Select filters built from the stored column names. Each subclass only fixes a
 * table, two columns and a domain name. Its static Register builds one instance over the given
 * dataset and hands it to ObjectDomainManager.
 */
using System;
using System.Data;
namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for DBObjectDomain.
	/// </summary>
	public abstract class DBObjectDomain : IObjectDomain
	{
		public abstract string DomainName { get;}
		
		/// <summary>
		/// The fields must be assigned before Load runs, because Load passes them on to the
		/// dataset.
		/// </summary>
		protected DBObjectDomain(TraitTool.Data.TraitToolDataSet ds, string tableName,string idColumn, string nameColumn)
		{
			this.tableName_ = tableName;
			this.idColumn_ = idColumn;
			this.nameColumn_ = nameColumn;
			this.ds_ = ds;
			
			Load();

		}
		public ObjectDomainEntry FindById(int id)
		{
			// Brackets let column names with spaces parse: an id of 42 on column Id gives the
			// filter [Id]=42. Only the first matching row is used.
			DataRow[] drs = ds_.Tables[tableName_].Select("[" + idColumn_ + "]=" + id);
			if(drs == null || drs.Length ==0)
			{
				return null;
			}
			return new ObjectDomainEntry(this,(int) drs[0][idColumn_],(string) drs[0][nameColumn_]);
		}
		public ObjectDomainEntry FindByName(string name)
		{
			// Single quotes are doubled so they stay inside the quoted literal; a'b becomes 'a''b'
			// in the filter. A null name is passed on unchanged.
			string escapedName = name != null ? name.Replace("'", "''") : name;
			DataRow[] drs = ds_.Tables[tableName_].Select("[" + nameColumn_ + "]='" + escapedName+"'");
			if(drs == null || drs.Length ==0)
			{
				return null;
			}
			return new ObjectDomainEntry(this,(int) drs[0][idColumn_],(string) drs[0][nameColumn_]);
		}
		public ObjectDomainEntryCollection FindByPattern(string pattern)
		{
			ObjectDomainEntryCollection coll = new ObjectDomainEntryCollection();
			DataTable dt = ds_.Tables[tableName_];
			// A null pattern gives an empty collection rather than an error.
			if(pattern == null)
				return coll;
			DataRow[] drs;
			// A lone asterisk selects every row with no filter at all.
			if(pattern=="*")
			{
				drs = dt.Select();
			}
			else
			{
				// Percent signs, asterisks and both quote characters are removed one at a time
				// until none remain, so "ab*c" becomes "abc" and user text cannot add wildcards or
				// end the literal.
				int indexOfUnwanted = pattern.IndexOfAny(new char[]{'%','*','\'','"'});
				while(indexOfUnwanted != -1)
				{
					pattern = pattern.Remove(indexOfUnwanted,1);
					indexOfUnwanted = pattern.IndexOfAny(new char[]{'%','*','\'','"'});
				}
				// The appended asterisk makes this a prefix match: "abc" yields [Name] LIKE
				// 'abc*'.
				string filter = string.Format("[{0}] LIKE '{1}*'",nameColumn_,pattern);
				drs = dt.Select(filter);
			}
			foreach(DataRow dr in drs)
			{
				coll.Add(new ObjectDomainEntry(this,(int) dr[idColumn_],(string) dr[nameColumn_]));
			}
			return coll;
		}
		public bool Matches(IObjectDomain other)
		{
			return other.DomainName == DomainName;
		}
		public void Load()
		{
			ds_.LoadDomain(tableName_,idColumn_,nameColumn_);
		}

		private string tableName_;
		private string idColumn_;
		private string nameColumn_;
		private TraitTool.Data.TraitToolDataSet ds_;
	}
	/// <summary>
	/// Summary description for UserDomain.
	/// </summary>
	public class UserDomain: DBObjectDomain
	{
		public const string NAME = "User";
		protected UserDomain(TraitTool.Data.TraitToolDataSet ds):base(ds,"UserConfig","Id","MailboxSMTPAddr")
		{			
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}
		internal static void Register(TraitTool.Data.TraitToolDataSet ds)
		{
			UserDomain domain = new UserDomain(ds);
			ObjectDomainManager.RegisterDomain(domain);
		}

	}
	/// <summary>
	/// Summary description for GroupDomain.
	/// </summary>
	public class GroupDomain: DBObjectDomain
	{
		public const string NAME = "Group";
		protected GroupDomain(TraitTool.Data.TraitToolDataSet ds):base(ds,"GroupConfig","Id","GroupName")
		{			
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}
		internal static void Register(TraitTool.Data.TraitToolDataSet ds)
		{
			GroupDomain domain = new GroupDomain(ds);
			ObjectDomainManager.RegisterDomain(domain);
		}

	}

	/// <summary>
	/// Summary description for ServerDomain.
	/// </summary>
	public class ServerDomain: DBObjectDomain
	{
		public const string NAME = "Server";
		protected ServerDomain(TraitTool.Data.TraitToolDataSet ds):base(ds,"ServerConfig","Id","MachineName")
		{			
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}
		internal static void Register(TraitTool.Data.TraitToolDataSet ds)
		{
			ServerDomain domain = new ServerDomain(ds);
			ObjectDomainManager.RegisterDomain(domain);
		}

	}

	/// <summary>
	/// Summary description for HostDomain.
	/// </summary>
	public class HostDomain: DBObjectDomain
	{
		public const string NAME = "Host";
		protected HostDomain(TraitTool.Data.TraitToolDataSet ds):base(ds,"ServerInstanceV","HostInstanceId","DisplayName")
		{			
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}
		internal static void Register(TraitTool.Data.TraitToolDataSet ds)
		{
			HostDomain domain = new HostDomain(ds);
			ObjectDomainManager.RegisterDomain(domain);
		}

	}

	/// <summary>
	/// Summary description for BasServerDomain.
	/// </summary>
	public class BASServerDomain: DBObjectDomain
	{
		public const string NAME = "BASServer";
		protected BASServerDomain(TraitTool.Data.TraitToolDataSet ds):base(ds,"BASServers","ServerId","HostName")
		{			
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}
		internal static void Register(TraitTool.Data.TraitToolDataSet ds)
		{
			BASServerDomain domain = new BASServerDomain(ds);
			ObjectDomainManager.RegisterDomain(domain);
		}

	}

	


}
