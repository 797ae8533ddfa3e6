/*
 * Treats every integer in a fixed inclusive range as an entry of a domain with no backing table,
 * where an entry's name is simply its id in decimal. Name lookups parse the text and then apply
 * the same range check as id lookups. AgentDomain fixes the range at 1 through Int32.MaxValue.
 */
using System;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for IntegerDomain.
	/// </summary>
	public abstract class IntegerDomain: IObjectDomain
	{
		public abstract string DomainName {get;}

		protected IntegerDomain(int minValue,int maxValue)
		{
			// Equal bounds are allowed and give a one-value domain.
			if(minValue > maxValue)
			{
				String exceptionMessage = String.Format("Configuration error: {0}, invalid range:({1},{2}) ",
					DomainName,minValue,maxValue);
				throw new ApplicationException(exceptionMessage);
			}
			minValue_ = minValue;
			maxValue_ = maxValue;
		}
		public bool ValidId(int Id)
		{
			if((Id < minValue_) || (Id > maxValue_))
			{
				return false;
			}
			return true;
		}
		public bool ValidName(string Name)
		{
			try
			{
				// Any text int.Parse rejects, such as null, "", "abc" or a number beyond Int32,
				// makes the name invalid instead of throwing.
				int Id = int.Parse(Name);
				return ValidId(Id);
			}
			catch(Exception ex)
			{
				return false;
			}
		}
		public ObjectDomainEntry FindById(int Id)
		{
			if(ValidId(Id))
			{
				return new ObjectDomainEntry(this,Id,Id.ToString());
			}
			return null;
		}
		public ObjectDomainEntry FindByName(string Name)
		{
			if(ValidName(Name))
			{
				return new ObjectDomainEntry(this,Convert.ToInt32(Name),Name);
			}
			return null;
		}

		/// <summary>
		/// Wildcards are not honoured: "12" returns the single entry 12, while "1*" returns an
		/// empty collection.
		/// </summary>
		public ObjectDomainEntryCollection FindByPattern(string NamePattern)
		{
			ObjectDomainEntryCollection coll = new ObjectDomainEntryCollection();
			ObjectDomainEntry entry = FindByName(NamePattern);
			if(entry != null)
			{
				coll.Add(entry);
			}
			return coll;
		}
		public bool Matches(IObjectDomain other)
		{
			return other.DomainName == DomainName;
		}
		private int minValue_;
		private int maxValue_;
	}
	/// <summary>
	/// Summary description for AgentDomain.
	/// </summary>
	public class AgentDomain: IntegerDomain
	{
		public const string NAME = "Agent";
		protected AgentDomain():base(1,Int32.MaxValue)
		{
		}
		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}

		internal static void Register()
		{
			AgentDomain domain = new AgentDomain();
			ObjectDomainManager.RegisterDomain(domain);
		}
	}
}
