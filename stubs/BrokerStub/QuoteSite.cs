// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).

namespace BrokerStub
{
	/// <summary>
	/// The quote site: /stocks/detail/?code=CODE shows the stock's name and price in the shapes that
	/// LocalStrings' quote patterns read; an unknown code gets a not-found page without them.
	/// </summary>
	public sealed class QuoteSite : StubSite
	{
		public override string Prefix => "/quote";

		public override string Handle(StubRequest request, StubResponse response, StubData data)
		{
			int code;
			var stock = request.Method == "GET" && request.Path == "/stocks/detail/" && int.TryParse(request.Query["code"], out code) ? data.Stock(code) : null;
			if (stock == null)
			{
				response.Status = 404;
				return "<html><body><p>指定された銘柄は見つかりませんでした</p></body></html>";
			}
			return "<html><body><table><tr><th class=\"symbol\"><h1>" + stock.Name + "</h1></th></tr>\n"
				+ "<tr><td class=\"stoksPrice\">" + stock.Price.ToString("#,0") + "</td></tr></table></body></html>";
		}
	}
}
