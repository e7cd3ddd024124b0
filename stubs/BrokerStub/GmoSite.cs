// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).

namespace BrokerStub
{
	/// <summary>
	/// The GMO site: login, a stock's order page, the order post and the short-sale restriction page.
	/// </summary>
	public sealed class GmoSite : StubSite
	{
		private const string Broker = "gmo";

		private const string SessionCookie = "GMOSID";

		public override string Prefix => "/gmo";

		public override string Handle(StubRequest request, StubResponse response, StubData data)
		{
			switch (request.Method + " " + request.Path)
			{
				case "POST /auth/login":
					var sessionId = data.Login(Broker, request.Form["j_username"], request.Form["j_password"]);
					if (sessionId == null)
					{
						return LoginPage(request, "ログインIDまたはパスワードが正しくありません。");
					}
					response.Cookies[SessionCookie] = sessionId;
					return Page("<h2>トップ</h2>\n" + "<a href=\"" + request.SiteUrl + "/auth/logout\">ログアウト</a>");
				case "GET /sec/stock/order":
					return StockPage(request, data);
				case "POST /sec/stock/order/execute":
					return OrderPage(request, data);
				case "GET /sec/info/restriction":
					return Page("<h2>空売り規制銘柄</h2>\n" + RestrictionTable(data, Broker));
				default:
					response.Status = 404;
					return "not found";
			}
		}

		private string StockPage(StubRequest request, StubData data)
		{
			var sessionId = request.Cookie(SessionCookie);
			if (data.Session(Broker, sessionId) == null)
			{
				return LoginPage(request, null);
			}
			int.TryParse(request.Query["code"], out var code);
			var stock = data.Stock(code);
			var state = data.State(Broker, code);
			if (state == null)
			{
				return Page("<h2>信用新規売注文</h2>\n" + Error("この銘柄はお取扱いしておりません。"));
			}
			string status;
			lock (data.Lock)
			{
				status = state.Suspended ? "<span class=\"stop\">売買停止</span>" : "売建可能数量 <span id=\"shortQty\">" + state.Quantity.ToString("#,0") + "</span>株";
			}
			return Page("<h2>信用新規売注文</h2>\n" +
				"<h1>" + code + " " + stock.Name + "</h1>\n<p>" + status + "</p>\n"
				+ "<form id=\"orderForm\" method=\"post\" action=\"" + request.SiteUrl + "/sec/stock/order/execute\">\n"
				+ Hidden("code", code.ToString()) + Hidden("token", Token(sessionId, code))
				+ "数量 <input type=\"text\" name=\"quantity\"> 取引パスワード <input type=\"password\" name=\"tradePassword\">\n"
				+ "<input type=\"submit\" value=\"注文\">\n</form>");
		}

		private string OrderPage(StubRequest request, StubData data)
		{
			var sessionId = request.Cookie(SessionCookie);
			var account = data.Session(Broker, sessionId);
			if (account == null)
			{
				return LoginPage(request, null);
			}
			int.TryParse(request.Form["code"], out var code);
			if (request.Form["token"] != Token(sessionId, code))
			{
				return Page("<h2>注文結果</h2>\n" + Error("不正な画面遷移です。"));
			}
			int.TryParse(request.Form["quantity"], out var quantity);
			switch (data.Order(account, code, quantity, request.Form["tradePassword"]))
			{
				case StubOrderResult.Accepted:
					return Page("<h2>注文結果</h2>\n" + "<p class=\"result\">ご注文を受け付けました。</p>");
				case StubOrderResult.WrongTradingPassword:
					return Page("<h2>注文結果</h2>\n" + Error("取引パスワードが正しくありません。"));
				case StubOrderResult.OverQuantity:
					return Page("<h2>注文結果</h2>\n" + Error("売建可能数量を超えています。"));
				case StubOrderResult.Suspended:
					return Page("<h2>注文結果</h2>\n" + Error("この銘柄は売買停止中です。"));
				default:
					return Page("<h2>注文結果</h2>\n" + Error("この銘柄はお取扱いしておりません。"));
			}
		}

		/// <summary>
		/// The order form's token of a session and stock.
		/// </summary>
		private static string Token(string sessionId, int code)
		{
			return (sessionId + "/" + code).GetHashCode().ToString("x8");
		}

		private string LoginPage(StubRequest request, string error)
		{
			return Page("<h2>ログイン</h2>\n" + (error == null ? "<p>ログインしてください。</p>" : Error(error)) + "\n"
				+ "<form method=\"post\" action=\"" + request.SiteUrl + "/auth/login\">\n"
				+ "<input type=\"text\" name=\"j_username\"> <input type=\"password\" name=\"j_password\">\n"
				+ "<input type=\"submit\" value=\"ログイン\">\n</form>");
		}

		private static string Error(string message)
		{
			return "<p class=\"error\">" + message + "</p>";
		}
	}
}
