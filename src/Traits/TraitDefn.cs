/*
 * Describes one trait: its name, plugin, numeric id, its three domain slots, its data type and its
 * hidden, masked and secure flags. Matches checks a query against the plugin, then the name, then
 * the domains, and rejects at the first test that fails.
 */
namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitDefn.
	/// </summary>
	public class TraitDefn
	{
		public TraitDefn(string name, TraitTool.Data.PluginId pluginId, int traitId, TraitDefnDomains domains, TraitDataType dataType, bool isHidden, bool isMasked, bool isSecure)
		{
			this.name_ = name;
			this.pluginId_ = pluginId;
			this.traitId_ = traitId;
			this.domains_ = domains;
			this.dataType_ = dataType;
			this.isHidden_ = isHidden;
			this.isMasked_ = isMasked;
			this.isSecure_ = isSecure;
		}
		public bool Matches(TraitTool.Data.PluginId pluginId,string traitName,ObjectDomainCollection domainsToMatch,bool isPattern)
		{
			// PluginId.ANY skips the plugin test altogether.
			if(pluginId != TraitTool.Data.PluginId.ANY && pluginId != pluginId_) return false;
			if(!TraitNamePatternMatch(traitName,isPattern)) return false;
			// A null collection skips the domain test, so a query can match on plugin and name
			// alone.
			if(domainsToMatch != null && !domains_.Matches(domainsToMatch)) return false;
			return true;
		}

		/// <summary>
		/// With isPattern, "*" matches every name and any other text is a case-insensitive prefix,
		/// so "mail" matches "MailServer" but "mailx" does not. Without it the whole name must
		/// match, ignoring case.
		/// </summary>
		private bool  TraitNamePatternMatch(string traitNamePattern, bool isPattern)
		{
			if(isPattern)
				return traitNamePattern == "*" || string.Compare(name_,0,traitNamePattern,0,traitNamePattern.Length,true) == 0;
			else
				return string.Compare(name_,traitNamePattern,true) ==0;
		}

		public string Name
		{
			get
			{
				return name_;
			}
		}
		public TraitTool.Data.PluginId PluginId
		{
			get
			{
				return pluginId_;
			}
		}
		public int TraitId
		{
			get
			{
				return traitId_;
			}
		}
		public TraitDefnDomains Domains
		{
			get
			{
				return domains_;
			}
		}
		public TraitDataType DataType
		{
			get
			{
				return dataType_;
			}
		}
		public bool IsHidden
		{
			get
			{
				return isHidden_;
			}
		}
		public bool IsMasked
		{
			get
			{
				return isMasked_;
			}
		}
		public bool IsSecure
		{
			get
			{
				return isSecure_;
			}
		}
		public override string ToString()
		{
			return name_;
		}
		private string name_;
		private TraitTool.Data.PluginId pluginId_;
		private int traitId_;
		private TraitDefnDomains domains_;
		private TraitDataType dataType_;
		private bool isHidden_;
		private bool isMasked_;
		private bool isSecure_;
	}
}
