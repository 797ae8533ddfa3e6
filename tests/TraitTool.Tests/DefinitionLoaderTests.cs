/*
 * Feeds single trait definitions, each wrapped in TraitDefns and TraitDefn elements, to
 * XmlTraitDefnLoader.LoadTraitDefns. It checks that a missing, empty or malformed element stops
 * the whole load with ApplicationException, and that plugins and flags are read from valid
 * definitions.
 */
using System;
using System.Xml;
using TraitTool.Data;
using TraitTool.Traits;
using Xunit;

namespace TraitTool.Tests
{
	public class DefinitionLoaderTests
	{
		/// <summary>
		/// The smallest valid DataType element, added to the cases whose fault lies elsewhere.
		/// </summary>
		const string DataType = "<DataType><type>bool</type></DataType>";

		/// <summary>
		/// Messages are matched by their start only, because each one continues past the text
		/// given. Plugin names are matched in any case, as 'logging' below shows, yet ANY is
		/// refused like an unknown name.
		/// </summary>
		[Theory]
		[InlineData("<traitId>1</traitId><plugin>BAS</plugin>" + DataType, "Mandatory element 'name' missing from ")]
		[InlineData("<name></name><traitId>1</traitId><plugin>BAS</plugin>" + DataType, "Mandatory element 'name' is empty in ")]
		[InlineData("<name>T</name><traitId>1</traitId><plugin>BAS</plugin>", "Mandatory element 'DataType' missing from ")]
		[InlineData("<name>T</name><traitId>one</traitId><plugin>BAS</plugin>" + DataType, "Value of traitId('one') is not an integer in ")]
		[InlineData("<name>T</name><traitId>1</traitId><plugin>ANY</plugin>" + DataType, "Invalid plugin 'ANY'. Valid plugins are BAS,DISPATCHER,")]
		[InlineData("<name>T</name><traitId>1</traitId><plugin>Nope</plugin>" + DataType, "Invalid plugin 'Nope'. Valid plugins are BAS,")]
		[InlineData("<name>T</name><traitId>1</traitId><plugin>BAS</plugin><PrimaryDomain><domain>Nowhere</domain></PrimaryDomain>" + DataType, "Unknown domain 'Nowhere' for T. Known domains are ")]
		[InlineData("<name>T</name><traitId>1</traitId><plugin>BAS</plugin><hidden>yes</hidden>" + DataType, "Optional element 'hidden' must be either 'true' or 'false' in ")]
		public void DefinitionWithMissingOrInvalidElementStopsTheLoad(string defn, string message)
		{
			ApplicationException x = Assert.Throws<ApplicationException>(() => Load(defn));
			Assert.StartsWith(message, x.Message);
		}

		[Fact]
		public void FlagsAndPluginAreReadAndSecureImpliesMasked()
		{
			// secure true turns masked on even when Masked is given as false. Flag text is matched
			// in any case.
			TraitDefn secure = Load("<name>T</name><traitId>7</traitId><plugin>logging</plugin>" + DataType + "<Masked>false</Masked><secure>True</secure>")[0];
			Assert.Equal(PluginId.LOGGING, secure.PluginId);
			Assert.Equal(7, secure.TraitId);
			Assert.True(secure.IsSecure);
			Assert.True(secure.IsMasked);
			Assert.False(secure.IsHidden);

			// hidden on its own does not mask the value.
			TraitDefn hidden = Load("<name>T</name><traitId>7</traitId><plugin>BAS</plugin>" + DataType + "<hidden>TRUE</hidden>")[0];
			Assert.True(hidden.IsHidden);
			Assert.False(hidden.IsMasked);
		}

		/// <summary>
		/// Wraps the fragment so the loader sees a document with one definition. The result is
		/// indexed from 0.
		/// </summary>
		static TraitDefnCollection Load(string defn)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<TraitDefns><TraitDefn>" + defn + "</TraitDefn></TraitDefns>");
			return XmlTraitDefnLoader.LoadTraitDefns(doc);
		}
	}
}
