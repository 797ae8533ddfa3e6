/*
 * Holds one trait setting: its definition, three object domain entries and the stored value text,
 * all fixed at construction. TraitValueCollection is a typed list of these that prints as their
 * comma-joined string forms.
 */
using System;
using System.Collections;
using System.Text;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitValue.
	/// </summary>
	public class TraitValue
	{
		private TraitDefn		defn_;
		private ObjectDomainEntry		primaryEntryId_;
		private ObjectDomainEntry		secondaryEntryId_;
		private ObjectDomainEntry		tertiaryEntryId_;
		private string			value_;

		public TraitValue(TraitDefn defn, ObjectDomainEntry primaryEntryId, ObjectDomainEntry secondaryEntryId, ObjectDomainEntry tertiaryEntryId, string val)
		{
			defn_ = defn;
			primaryEntryId_ = primaryEntryId;
			secondaryEntryId_ = secondaryEntryId;
			tertiaryEntryId_ = tertiaryEntryId;
			value_ = val;
		}

		public TraitDefn Defn
		{
			get { return defn_; }
		}

		public ObjectDomainEntry PrimaryEntryId
		{
			get { return primaryEntryId_; }
		}

		public ObjectDomainEntry SecondaryEntryId
		{
			get { return secondaryEntryId_; }
		}

		public ObjectDomainEntry TertiaryEntryId
		{
			get { return tertiaryEntryId_; }
		}

		public string Value
		{
			get { return value_; }
		}

		public override string ToString()
		{
			// Prints as defn[primary,secondary,tertiary]:value using each part's ToString; a null
			// part prints as empty text.
			return string.Format("{0}[{1},{2},{3}]:{4}", defn_, primaryEntryId_, secondaryEntryId_, tertiaryEntryId_, value_);
		}
	}

	/// <summary>
	/// Summary description for TraitValueCollection.
	/// </summary>
	public class TraitValueCollection : CollectionBase 
	{
		public TraitValue this[int index]
		{
			get { return (TraitValue)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns the index where the value was placed; the same value can be added more than
		/// once.
		/// </summary>
		public int Add(TraitValue val)
		{
			return List.Add(val);
		}

		public int IndexOf(TraitValue val)
		{
			return List.IndexOf(val);
		}

		public void Insert(int index, TraitValue val)
		{
			List.Insert(index, val);
		}

		public void Remove(TraitValue val)
		{
			// Remove, IndexOf and Contains use default equality, which for TraitValue is reference
			// identity since it overrides only ToString.
			List.Remove(val);
		}

		public bool Contains(TraitValue val)
		{
			return List.Contains(val);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			// Separators go only between items, e.g. two values give "a,b" with no trailing comma.
			foreach(TraitValue val in this)
			{
				if (first)
					first = false;
				else
					sb.Append(',');
				sb.Append(val);
			}
			return sb.ToString();
		}		
	}
}
