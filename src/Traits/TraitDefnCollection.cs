/*
 * Typed list of trait definitions with a filter that copies out those matching a plugin, name and
 * domain query. ToString joins the definitions' names with commas.
 */
using System;
using System.Collections;
using System.Text;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitDefnCollection.
	/// </summary>
	public class TraitDefnCollection : CollectionBase
	{
		public TraitDefn this[int index]
		{
			get
			{
				return ((TraitDefn) List[index]);
			}
			set
			{
				List[index] = value;
			}
		}
		public int Add(TraitDefn defn)
		{
			return List.Add(defn);
		}
		public int IndexOf(TraitDefn defn)
		{
			return List.IndexOf(defn);
		}
		public void Insert(int index, TraitDefn defn)
		{
			List.Insert(index, defn);
		}
		public void Remove(TraitDefn defn)
		{
			List.Remove(defn);
		}
		public bool Contains(TraitDefn defn)
		{
			return List.Contains(defn);
		}

		/// <summary>
		/// Returns a new collection in the original order and leaves this one untouched; an empty
		/// result means nothing matched.
		/// </summary>
		public TraitDefnCollection Filter(TraitTool.Data.PluginId pluginId,string traitNamePattern, ObjectDomainCollection domains,bool isPattern)
		{
			TraitDefnCollection matchedDefns = new TraitDefnCollection();
			foreach(TraitDefn defn in this)
			{
				if(defn.Matches(pluginId,traitNamePattern,domains,isPattern))
					matchedDefns.Add(defn);
			}
			return matchedDefns;
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach(TraitDefn td in this)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					sb.Append(',');
				}
				sb.Append(td);
			}
			return sb.ToString();
		}
	}
}
