// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
namespace BrokerStub
{
	/// <summary>
	/// The licence server: it always refuses, with an answer that LocalStrings' acceptance pattern
	/// ("OK TYPE DATE") never matches.
	/// </summary>
	public sealed class LicenseSite : StubSite
	{
		public override string Prefix => "/license";

		public override string Handle(StubRequest request, StubResponse response, StubData data)
		{
			return "NG";
		}
	}
}
