/*
 * Tests the trait value types on their own. ToTraitValue checks a typed value and turns it into
 * the stored string, and FromTraitValue turns a stored string back. GetConstraint and GetDesc
 * describe the accepted range, and TraitTypeFactory picks a type by name. A type is built either
 * from bounds directly or from a StringDictionary of min and max parameters, which Params makes
 * from alternating names and values.
 */
using System;
using System.Collections.Specialized;
using TraitTool.Traits;
using Xunit;

namespace TraitTool.Tests
{
	public class DataTypeTests
	{
		[Fact]
		public void IntAcceptsOnlyIntegersWithinBothBounds()
		{
			IntTraitType type = new IntTraitType(Params("min", "0", "max", "5"));
			Assert.Equal("0", type.ToTraitValue("0"));
			Assert.Equal("5", type.ToTraitValue("5"));
			// Both bounds are inclusive. A value outside them, a non-integer and null each raise
			// ApplicationException.
			foreach (string bad in new string[] { "-1", "6", "2.5", "x", null })
				Assert.Throws<ApplicationException>(() => type.ToTraitValue(bad));
		}

		/// <summary>
		/// A bound at int.MinValue or int.MaxValue counts as unset. For example, min 0 with max
		/// int.MaxValue reads 'greater than or equal to 0' and shows '-' for the open end.
		/// </summary>
		[Theory]
		[InlineData(int.MinValue, int.MaxValue, "integer", "int")]
		[InlineData(0, int.MaxValue, "integer greater than or equal to 0", "int(0,-)")]
		[InlineData(int.MinValue, 5, "integer less than or equal to 5", "int(-,5)")]
		[InlineData(1, 2000, "integer between 1 and 2000", "int(1,2000)")]
		public void IntConstraintAndDescriptionNameTheBoundsSet(int min, int max, string constraint, string desc)
		{
			IntTraitType type = new IntTraitType(min, max);
			Assert.Equal(constraint, type.GetConstraint());
			Assert.Equal(desc, type.GetDesc());
		}

		[Fact]
		public void TypeParametersDefaultOrAreRefused()
		{
			// Defaults: an int with no parameters gets minimum 0 and no maximum, and a string
			// shows no bounds. String bounds -5 and 10000 are clamped to 0 and 3584.
			Assert.Equal("int(0,-)", new IntTraitType(new StringDictionary()).GetDesc());
			Assert.Equal("string", new StringTraitType(new StringDictionary()).GetDesc());
			Assert.Equal("string(0,3584)", new StringTraitType(-5, 10000).GetDesc());
			// Unparsable parameters, and a minimum above the maximum, raise ApplicationException
			// with a message that quotes the bad values.
			Assert.Equal("Invalid minimum value 'x'", Assert.Throws<ApplicationException>(() => new IntTraitType(Params("min", "x"))).Message);
			Assert.Equal("Minimum value 6 must be less than maximum value 5", Assert.Throws<ApplicationException>(() => new IntTraitType(6, 5)).Message);
			Assert.Equal("Invalid maximum length '1k'", Assert.Throws<ApplicationException>(() => new StringTraitType(Params("max", "1k"))).Message);
		}

		[Fact]
		public void StringLengthStaysWithinBounds()
		{
			StringTraitType type = new StringTraitType(Params("min", "2", "max", "4"));
			Assert.Equal("ab", type.ToTraitValue("ab"));
			Assert.Equal("abcd", type.ToTraitValue("abcd"));
			Assert.Throws<ApplicationException>(() => type.ToTraitValue("a"));
			Assert.Throws<ApplicationException>(() => type.ToTraitValue("abcde"));
			// A StringTraitType built without bounds still refuses the empty string.
			Assert.Throws<ApplicationException>(() => new StringTraitType().ToTraitValue(""));
			Assert.Equal("string with a length between 2 and 4", type.GetConstraint());
		}

		[Fact]
		public void BoolTakesTrueOrFalseInAnyCase()
		{
			BoolTraitType type = new BoolTraitType();
			// Input is matched in any case and stored in lower case.
			Assert.Equal("true", type.ToTraitValue("TRUE"));
			Assert.Equal("false", type.ToTraitValue("False"));
			Assert.Throws<ApplicationException>(() => type.ToTraitValue("yes"));
		}

		[Fact]
		public void ScheduleDaysStoreNumbersAndReadBackNames()
		{
			ScheduleDaysTraitType type = new ScheduleDaysTraitType(new StringDictionary());
			// Day names combine in any case, separated by a comma and a space, so 'Sunday,
			// SATURDAY' is stored as 65. A plain number such as 3 is kept as given.
			Assert.Equal("62", type.ToTraitValue("weekdays"));
			Assert.Equal("65", type.ToTraitValue("Sunday, SATURDAY"));
			Assert.Equal("3", type.ToTraitValue("3"));
			Assert.Throws<ApplicationException>(() => type.ToTraitValue("funday"));
			// Reading back, a number with a set name gives that name (65 is Weekends). Other
			// numbers give their day names joined by commas (3 is Sunday,Monday), and a non-number
			// gives Unknown.
			Assert.Equal("Weekends", type.FromTraitValue("65"));
			Assert.Equal("Sunday,Monday", type.FromTraitValue("3"));
			Assert.Equal("Unknown", type.FromTraitValue("Monday"));
			Assert.Equal("from enumerated set of (Sunday,Monday,Tuesday,Wednesday,Thursday,Friday,Weekdays,Saturday,Weekends,Daily)", type.GetConstraint());
		}

		[Fact]
		public void FactoryRefusesUnknownTypesAndNamesTheTrait()
		{
			TraitTypeFactory factory = new TraitTypeFactory();
			Assert.IsType<StringTraitType>(factory.GetTraitType("T", "string", new StringDictionary()));
			// The factory wraps every failure, its own unknown-type one included, in a message
			// naming the data type and the trait, followed by the inner message.
			Assert.Equal("Invalid float data type for trait T: Unknown data type 'float' for trait T", Assert.Throws<ApplicationException>(() => factory.GetTraitType("T", "float", new StringDictionary())).Message);
			Assert.StartsWith("Invalid int data type for trait T: ", Assert.Throws<ApplicationException>(() => factory.GetTraitType("T", "int", Params("min", "x"))).Message);
			// Registering System.String under the name text is refused.
			Assert.Throws<ApplicationException>(() => TraitTypeFactory.RegisterTraitType("text", typeof(string)));
		}

		public static StringDictionary Params(params string[] namesAndValues)
		{
			StringDictionary typeParams = new StringDictionary();
			// Names and values are taken in pairs, so an odd count throws IndexOutOfRangeException
			// on the last name.
			for (int i = 0; i < namesAndValues.Length; i += 2)
				typeParams.Add(namesAndValues[i], namesAndValues[i + 1]);
			return typeParams;
		}
	}
}
