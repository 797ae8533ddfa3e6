/*
 * Checks object domains. The first tests use instances of AgentDomain and HardwareIDSignDomain,
 * plus an optional agent domain from ObjectDomainManager.Optional. They check which domains a
 * definition accepts, whether a set of domains matches it, and how ids, names and patterns
 * resolve. The last two tests run the whole program to check how a value typed after a domain
 * option is found or refused.
 */
using TraitTool.Traits;
using Xunit;

namespace TraitTool.Tests
{
	public class DomainTests
	{
		/// <summary>
		/// Empty subclasses let the tests create the two domain classes directly.
		/// </summary>
		class Agent : AgentDomain { }
		class Sign : HardwareIDSignDomain { }

		static readonly IObjectDomain agent = new Agent();
		static readonly IObjectDomain sign = new Sign();
		static readonly IObjectDomain optionalAgent = ObjectDomainManager.Optional(agent);

		/// <summary>
		/// Global is offered only when no domain is required, that is with no domains or only
		/// optional ones. The other names follow the order given.
		/// </summary>
		[Fact]
		public void GlobalIsValidOnlyWhenEveryDomainIsOptionalOrAbsent()
		{
			Assert.Equal(new string[] { "Global" }, new TraitDefnDomains().ValidDomains);
			Assert.Equal(new string[] { "Global", "Agent" }, new TraitDefnDomains(optionalAgent).ValidDomains);
			Assert.Equal(new string[] { "Agent" }, new TraitDefnDomains(agent).ValidDomains);
			Assert.Equal(new string[] { "Agent", "HardwareIDSign" }, new TraitDefnDomains(optionalAgent, sign).ValidDomains);
		}

		[Fact]
		public void DomainsMatchOnlyWhenEachSideFindsTheOther()
		{
			// Matching is two-way. Every required domain must be present, and every domain given
			// must belong to the definition. An optional domain may be absent.
			Assert.True(new TraitDefnDomains(agent).Matches(Domains(agent)));
			Assert.True(new TraitDefnDomains(agent, sign).Matches(Domains(sign, agent)));
			Assert.False(new TraitDefnDomains(agent, sign).Matches(Domains(agent)));
			Assert.False(new TraitDefnDomains(agent).Matches(Domains(agent, sign)));
			Assert.False(new TraitDefnDomains(agent).Matches(Domains()));
			Assert.True(new TraitDefnDomains(optionalAgent).Matches(Domains()));
			Assert.True(new TraitDefnDomains().Matches(Domains()));
		}

		[Fact]
		public void OptionalAndNullDomainsResolveTheNullEntry()
		{
			// NullId is one shared entry, and Assert.Same checks that lookups return that very
			// object.
			ObjectDomainEntry none = ObjectDomainManager.NullId;
			// Wrapping an already optional domain returns the same object.
			Assert.Same(optionalAgent, ObjectDomainManager.Optional(optionalAgent));
			// The optional wrapper adds the null entry. Id -1 and the exact name None find it, but
			// 'none' does not. Other ids go to the agent domain, where 5 is found and 0 is not.
			Assert.Same(none, optionalAgent.FindById(-1));
			Assert.Same(none, optionalAgent.FindByName("None"));
			Assert.Null(optionalAgent.FindByName("none"));
			Assert.Equal("Agent:5(5)", optionalAgent.FindById(5).ToString());
			Assert.Null(optionalAgent.FindById(0));
			// Pattern 'N' matches only the null entry, and '7' matches only agent 7.
			Assert.Same(none, Assert.Single(optionalAgent.FindByPattern("N")));
			Assert.Equal("Agent:7(7)", Assert.Single(optionalAgent.FindByPattern("7")).ToString());

			NullDomain nullDomain = ObjectDomainManager.NullDomain;
			// The null domain answers any id with the null entry. Its patterns ignore case, unlike
			// FindByName: 'no' and '*' match, 'x' does not.
			Assert.Same(none, nullDomain.FindById(42));
			Assert.Equal("None", none.ToString());
			Assert.Single(nullDomain.FindByPattern("no"));
			Assert.Single(nullDomain.FindByPattern("*"));
			Assert.Empty(nullDomain.FindByPattern("x"));

			// A collection without an entry for a domain gives the null entry. Asking through the
			// optional wrapper still finds the agent entry with id 3.
			ObjectDomainEntryCollection entries = new ObjectDomainEntryCollection();
			entries.Add(agent.FindById(3));
			Assert.Same(none, entries.GetEntryForDomain(sign));
			Assert.Equal(3, entries.GetEntryForDomain(optionalAgent).Id);
		}

		[Fact]
		public void CommandLineFindsDomainValueByNameThenPrefixThenId()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// Extra users for the cases: a name extending bob's, one starting with a digit,
				// and twelve sharing the prefix user.
				run.Sql("INSERT INTO UserConfig VALUES (4, 'bob@example.com.au'), (5, '2nd@example.com')");
				for (int i = 1; i <= 12; i++)
					run.Sql("INSERT INTO UserConfig VALUES (@p0, @p1)", 100 + i, string.Format("user{0:00}@example.com", i));
				run.Sql("INSERT INTO BASServers VALUES (9, 'bas09')");

				string[][] cases =
				{
					new string[] { "bob@example.com", "0", "User:bob@example.com(3)" },
					new string[] { "alb", "0", "User:albert@example.com(2)" },
					new string[] { "2", "0", "User:2nd@example.com(5)" },
					new string[] { "1", "0", "User:alice@example.com(1)" },
					new string[] { "bob", "1", "User value: 'bob' is ambiguous. Matching values:\n  bob@example.com\n  bob@example.com.au\n" },
					new string[] { "user", "1", "  user10@example.com\n  ... and 2 others\n" },
					new string[] { "99", "1", "Unknown User value: '99'" },
					new string[] { "bas09", "1", "Unknown User value: 'bas09'" },
				};
				foreach (string[] c in cases)
				{
					Assert.Equal(int.Parse(c[1]), run.Run("-user", c[0], "-trait", "SyncDays", "-set", "daily"));
					// CR characters are removed so the expected text can use \n alone.
					Assert.Contains(c[2], (run.Output + run.Error).Replace("\r", ""));
				}
			}
		}

		[Fact]
		public void IntegerDomainsTakeOnlyIdsWithinTheirRange()
		{
			using (TraitToolRun run = new TraitToolRun())
			{
				// The hardware domains take numbers: int.MaxValue is accepted as the value, and
				// the sign accepts 0 but refuses 2. The agent domain refuses 0 and accepts 1.
				Assert.Equal(0, run.Run("-hardwareidvalue", "2147483647", "-hardwareidsign", "0", "-trait", "DeviceBlocked", "-set", "true"));
				Assert.Equal("DeviceBlocked: Added 'true' HardwareIDValue:2147483647(2147483647),HardwareIDSign:0(0)", run.Output.Trim());
				Assert.Equal(1, run.Run("-hardwareidvalue", "1", "-hardwareidsign", "2", "-trait", "DeviceBlocked", "-set", "true"));
				Assert.Contains("Unknown HardwareIDSign value: '2'", run.Error);
				Assert.Equal(1, run.Run("-server", "SRV01", "-agent", "0", "-trait", "MaxAgentUsers", "-set", "10"));
				Assert.Contains("Unknown Agent value: '0'", run.Error);
				Assert.Equal(0, run.Run("-server", "SRV01", "-agent", "1", "-trait", "MaxAgentUsers", "-set", "10"));
				// A domain the trait does not allow gives exit code 2, and the error lists the
				// allowed ones, here Global and Server for LogLevel.
				Assert.Equal(2, run.Run("-user", "bob", "-trait", "LogLevel", "-set", "3"));
				Assert.Contains("Invalid domain specified for trait LogLevel", run.Error);
				Assert.Contains("Valid domains are: Global, Server", run.Error);
			}
		}

		static ObjectDomainCollection Domains(params IObjectDomain[] domains)
		{
			ObjectDomainCollection collection = new ObjectDomainCollection();
			foreach (IObjectDomain domain in domains)
				collection.Add(domain);
			return collection;
		}
	}
}
