/*
 * Two integer domains for hardware ids, each registered under a fixed name with the shared domain
 * manager: values run from 1 to int.MaxValue, and signs are 0 or 1.
 */
namespace TraitTool.Traits
{
	public class HardwareIDValueDomain : IntegerDomain
	{
		public const string NAME = "HardwareIDValue";

		protected HardwareIDValueDomain() : base(1, int.MaxValue)
		{}

		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}

		/// <summary>
		/// Calling this twice throws, because the manager rejects a name that is already
		/// registered.
		/// </summary>
		internal static void Register()
		{
			HardwareIDValueDomain	domain = new HardwareIDValueDomain();

			ObjectDomainManager.RegisterDomain(domain);
		}
	}

	public class HardwareIDSignDomain : IntegerDomain
	{
		public const string NAME = "HardwareIDSign";

		protected HardwareIDSignDomain() : base(0, 1)
		{}

		public override string DomainName
		{
			get
			{
				return NAME;
			}
		}

		internal static void Register()
		{
			HardwareIDSignDomain	domain = new HardwareIDSignDomain();

			ObjectDomainManager.RegisterDomain(domain);
		}
	}
}
