/*
 * Builds trait definitions from TraitDefns/TraitDefn elements, each with child elements for name,
 * traitId, plugin, up to three domain blocks, a DataType block and optional flags. The helpers
 * read children and throw ApplicationException naming the element and quoting the parent's XML, so
 * one malformed definition stops the whole load. Domains are resolved through ObjectDomainManager,
 * so they must be registered before loading. The embedded-resource overloads read the XML from an
 * assembly and feed the same parser.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for XmlTraitDefnLoader.
	/// </summary>
	public class XmlTraitDefnLoader
	{
		public static TraitDefnCollection LoadTraitDefns(XmlDocument doc)
		{

			TraitDefnCollection defns = new TraitDefnCollection();
			TraitTypeFactory typeFactory = new TraitTypeFactory();
			foreach(XmlElement defn in doc.SelectNodes("/TraitDefns/TraitDefn"))
			{
				string traitName = GetString(defn,"name");
				int traitId = GetInteger(defn,"traitId");
				TraitTool.Data.PluginId pluginId = GetPlugin(defn,"plugin");

				IObjectDomain primary = GetDomain(defn,traitName,"PrimaryDomain");
				IObjectDomain secondary = GetDomain(defn,traitName,"SecondaryDomain");
				IObjectDomain tertiary = GetDomain(defn,traitName,"TertiaryDomain");

				XmlElement dataTypeDescriptor = GetElement(defn,"DataType");		
				string dataType = GetString(dataTypeDescriptor,"type");

				StringDictionary dataTypeArgs = new StringDictionary();
				// Every child of DataType, the type element included, is passed to the factory as
				// a name and text pair. StringDictionary ignores key case and throws on a repeated
				// name.
				foreach(XmlElement arg in dataTypeDescriptor.SelectNodes("*"))
				{
					dataTypeArgs.Add(arg.Name,arg.InnerText);
				}

				TraitDataType traitDataType = typeFactory.GetTraitType(traitName,dataType,dataTypeArgs);

				bool hidden = GetBoolean(defn,"hidden",false);
				bool masked = GetBoolean(defn,"Masked",false);
				bool secure = GetBoolean(defn,"secure",false);
				// A secure trait is always masked, whatever the Masked element says.
				if(secure)
				{
					masked = true;
				}
				TraitDefn traitDefn = new TraitDefn(traitName,pluginId,traitId,new TraitDefnDomains(primary,secondary,tertiary),traitDataType,hidden,masked,secure);
				defns.Add(traitDefn);
			}
			return defns;
		}
		public static TraitDefnCollection LoadTraitDefnsFromEmbeddedResource(string embeddedName)
		{
			// GetCallingAssembly gives the assembly of the method that called this overload, so
			// the resource is looked up there and not in this library.
			Assembly assembly = Assembly.GetCallingAssembly();
			return LoadTraitDefnsFromEmbeddedResource(assembly,embeddedName);
		}
		public static TraitDefnCollection LoadTraitDefnsFromEmbeddedResource(Assembly assembly,string embeddedName)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				// External resolution is turned off so the document cannot pull in outside
				// entities. A missing resource surfaces as the wrapped exception below.
				// Closing the reader also closes the resource stream.
				using (XmlTextReader xmlTextReader = new XmlTextReader(assembly.GetManifestResourceStream(embeddedName)))
				{
					xmlTextReader.XmlResolver = null;
					doc.Load (xmlTextReader);
				}
			}
			catch(Exception ex)
			{
				// Any read or parse failure is rethrown with the resource name, keeping the cause
				// as the inner exception.
				throw new ApplicationException(string.Format("Could not load trait definitions from embedded resource {0}",embeddedName),ex);
			}
			return LoadTraitDefns(doc);
		}

		private static XmlElement GetElement(XmlElement elem, string elemName)
		{
			// The indexer returns the first child element with that name, or null when there is
			// none.
			XmlElement subElem = elem[elemName];
			if(subElem == null)
			{
				throw new ApplicationException(string.Format("Mandatory element '{0}' missing from {1}",elemName,elem.OuterXml));
			}
			return subElem;
		}

		private static string GetString(XmlElement elem, string elemName)
		{
			XmlElement subElem = GetElement(elem,elemName);
			// An element that is present but empty counts as an error, just like a missing one.
			if(subElem.InnerText == null  ||  subElem.InnerText.Length == 0)
			{
				throw new ApplicationException(string.Format("Mandatory element '{0}' is empty in {1}",elemName,elem.OuterXml));
			}
			return subElem.InnerText;
		}
		private static int GetInteger(XmlElement elem, string elemName)
		{
			string sInt = GetString(elem,elemName);
			try
			{
				return Int32.Parse(sInt);
			}
			catch(Exception ex)
			{
				throw new ApplicationException(string.Format("Value of {0}('{1}') is not an integer in {2}",elemName,sInt,elem.OuterXml));
			}
		}
		
		/// <summary>
		/// An absent element gives the fallback. A present one must parse as true or false, where
		/// case and surrounding spaces are ignored; "yes" throws.
		/// </summary>
		private static bool GetBoolean(XmlElement elem, string elemName, bool fallbackValue)
		{
			XmlElement subElem = elem[elemName];
			if(subElem == null)
				return fallbackValue;
			try
			{
				return Boolean.Parse(subElem.InnerText);
			}
			catch(Exception ex)
			{
				throw new ApplicationException(string.Format("Optional element '{0}' must be either 'true' or 'false' in {1}",elemName,elem.OuterXml));
			}
		}
		private static TraitTool.Data.PluginId GetPlugin(XmlElement elem, string elemName)
		{
			string pluginName = GetString(elem,elemName);
			try
			{
				// Enum.Parse ignores case here. The wildcard ANY parses but is refused, and it
				// falls through with parse errors to the message listing every plugin name except
				// ANY.
				TraitTool.Data.PluginId pluginId = (TraitTool.Data.PluginId) Enum.Parse(typeof(TraitTool.Data.PluginId),pluginName,true);
				if(pluginId != TraitTool.Data.PluginId.ANY) return pluginId;
			}
			catch(Exception ex)
			{
			}
			ArrayList pluginNames =  new ArrayList(Enum.GetNames(typeof(TraitTool.Data.PluginId)));
			pluginNames.Remove("ANY");
			throw new ApplicationException(string.Format("Invalid plugin '{0}'. Valid plugins are {1}",pluginName,string.Join(",",(string[])pluginNames.ToArray(typeof(string)))));
		}

		private static IObjectDomain GetDomain(XmlElement elem,string defnName, string elemName)
		{
			// A missing domain block leaves the slot null, and TraitDefnDomains later fills it
			// with the null domain.
			XmlElement domainNode = elem[elemName];
			if(domainNode == null)
				return null;
			string domain = GetString(domainNode,"domain");

			IObjectDomain objectDomain = ObjectDomainManager.FindDomain(domain);
			if(objectDomain == null)
			{
				throw new ApplicationException(
					string.Format("Unknown domain '{0}' for {1}. Known domains are {2}.",domain,defnName,string.Join(",",ObjectDomainManager.KnownDomains())));
			}

			// Only a requirement whose text equals optional, ignoring case, passes the domain
			// through ObjectDomainManager.Optional; any other text keeps it unchanged.
			if(domainNode["requirement"] != null &&
				string.Compare(domainNode["requirement"].InnerText,"optional",true)==0)
				objectDomain = ObjectDomainManager.Optional(objectDomain);

			return objectDomain;
		}

	}
}
