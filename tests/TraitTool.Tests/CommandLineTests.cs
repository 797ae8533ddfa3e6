/*
 * Checks command-line parsing in two ways: how CommandLineArgs splits words into options and
 * arguments, and whether CmdLineProcessor accepts or refuses whole command lines, with what it
 * writes to standard error captured and compared.
 */
using System;
using System.IO;
using TraitTool.CLI;
using Xunit;

namespace TraitTool.Tests
{
	public class CommandLineTests
	{
		[Fact]
		public void ArgumentJoinsWordsUpToTheNextOptionAndDropsQuotes()
		{
			// Words after an option are joined with single spaces up to the next word starting
			// with '-', '/' or an en dash, and enclosing quotes are dropped. NextArgument returns
			// null when the next word is an option.
			CommandLineArgs args = new CommandLineArgs(new string[] { "'Best", "regards'", "-x", "\"one\"", "/y", "two", "–z" });
			Assert.Equal("Best regards", args.NextArgument());
			Assert.Equal("-x", args.Next());
			Assert.Equal("one", args.NextArgument());
			Assert.Null(args.NextArgument());
			Assert.Equal("/y", args.Next());
			Assert.Equal("two", args.NextArgument());
			Assert.Equal("–z", args.Next());
			Assert.Null(args.NextArgument());
		}

		/// <summary>
		/// Options match in any case after '-', '/' or an en dash. A word with no prefix is
		/// refused, and so is a trait with no command, though TraitName is still kept. '-?' and an
		/// empty line are refused without error text.
		/// </summary>
		[Theory]
		[InlineData("-global -trait Mail Signature -set 'Best regards'", true, "", "Mail Signature", "Best regards")]
		[InlineData("/GLOBAL /List", true, "", null, null)]
		[InlineData("–global –show", true, "", null, null)]
		[InlineData("-global -trait LogLevel", false, "No command specified", "LogLevel", null)]
		[InlineData("global -list", false, "Unknown command line option 'global'", null, null)]
		[InlineData("-global -colour red -list", false, "Unknown command parameter: -colour", null, null)]
		[InlineData("-global -list -?", false, "", null, null)]
		[InlineData("", false, "", null, null)]
		public void ProcessArgsTakesOptionsWithAnyPrefixAndRefusesTheRest(string commandLine, bool accepted, string error, string traitName, string value)
		{
			CmdLineProcessor processor = new CmdLineProcessor();
			// Standard error is swapped for a StringWriter and restored in finally, so a failed
			// assertion cannot leave later tests writing into this writer.
			TextWriter stderr = Console.Error;
			StringWriter errors = new StringWriter();
			Console.SetError(errors);
			try
			{
				// Splitting with RemoveEmptyEntries turns the empty case into an empty array.
				Assert.Equal(accepted, processor.ProcessArgs(commandLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
			}
			finally
			{
				Console.SetError(stderr);
			}
			Assert.Equal(error, errors.ToString().Trim());
			Assert.Equal(traitName, processor.TraitName);
			Assert.Equal(value, processor.CommandValue);
		}
	}
}
