/*
 * Maps trait data type names to the StringDictionary constructor of a TraitDataType subclass and
 * builds instances from parsed parameters. The table is created lazily with the bool, int and
 * string types; further types can be registered under new names or replace existing ones.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitTypeFactory.
	/// </summary>
	public class TraitTypeFactory
	{
		private static Hashtable traitTypes_;

        public TraitDataType GetTraitType(string defnName, string type, StringDictionary typeParams)
		{
			try
			{
				Hashtable traitTypes = TraitTypeTable;
                ConstructorInfo info = (ConstructorInfo)traitTypes[type];
				// An unknown name is reported through the catch below, which adds the type and
				// trait name.
				if (info == null)
                    throw new ApplicationException(string.Format("Unknown data type '{0}' for trait {1}", type, defnName));
                return (TraitDataType)info.Invoke(new object[] { typeParams });
			}
			catch (ApplicationException exc)
			{
                throw new ApplicationException(string.Format("Invalid {0} data type for trait {1}: {2}", type, defnName, exc.Message));
			}
		}

		public static void RegisterTraitType(string traitName, Type traitType)
		{
			Hashtable traitTypes = TraitTypeTable;
			if (!traitType.IsSubclassOf(typeof(TraitDataType)))
				throw new ApplicationException(string.Format("Cannot register {0} as it is not a trait data type", traitType.Name));
            // Only a public constructor taking just a StringDictionary qualifies.
            ConstructorInfo info = traitType.GetConstructor(new Type[] { typeof(StringDictionary) });
			if (info == null)
				throw new ApplicationException(string.Format("Trait data type {0} is missing the appropriate constructor", traitType.Name));
			traitTypes[traitName] = info;
		}

		private static Hashtable TraitTypeTable
		{
			get 
			{
				if (traitTypes_ == null)
				{
					// The table is assigned before the built-ins are registered, because
					// RegisterTraitType reads this property and would otherwise recurse.
					traitTypes_ = new Hashtable();
					RegisterTraitType("bool", typeof(BoolTraitType));
					RegisterTraitType("int", typeof(IntTraitType));
					RegisterTraitType("string", typeof(StringTraitType));
				}
				return traitTypes_;
			}
		}
	}
}
