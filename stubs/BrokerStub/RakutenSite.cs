// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
using System;
using System.Collections.Generic;
using System.Text;

namespace BrokerStub
{
	/// <summary>
	/// The Rakuten site: the login answer sends the browser to a home address that carries the session
	/// (/app/SESSION/...), which also has to come with the session cookie; the order-top page shows the
	/// stock's state and the order form.
	/// </summary>
	public sealed class RakutenSite : StubSite
	{
		private const string Broker = "rakuten";
		private const string SessionCookie = "rakuten_session";

		private static readonly string[] OrderFields =
		{
			"actionCode", "accountType", "sessionKey", "displayMode", "priceType", "execCondition", "orderType", "taxType",
			"tradeType", "marginType", "pageId", "checkDigit", "courseType", "paymentType", "holdType", "specifyType", "inputMode",
		};

		private readonly Dictionary<string, Tuple<string, int>> orderTokens = new Dictionary<string, Tuple<string, int>>();

		public override string Prefix => "/rakuten";

		public override Encoding Encoding => Encoding.GetEncoding("Shift_JIS");

		public override string Handle(StubRequest request, StubResponse response, StubData data)
		{
			var parts = request.Path.Split('/');
			if (request.Method == "POST" && request.Path == "/app/login.do")
			{
				return Login(request, response, data);
			}
			if (request.Method == "GET" && request.Path == "/restriction")
			{
				return Page("<h1>空売り規制銘柄</h1>\n" + RestrictionTable(data, Broker));
			}
			if (request.Method == "POST" && parts.Length == 4 && parts[1] == "app")
			{
				var sessionId = parts[2];
				var account = sessionId == request.Cookie(SessionCookie) ? data.Session(Broker, sessionId) : null;
				if (account == null)
				{
					return Page("<div class=\"error\">ログインしてください</div>");
				}
				switch (parts[3])
				{
					case "order_top.do":
						return OrderTop(request, data, sessionId);
					case "order_confirm.do":
						return Order(request, data, sessionId, account);
				}
			}
			response.Status = 404;
			return Page("not found");
		}

		private string Login(StubRequest request, StubResponse response, StubData data)
		{
			var sessionId = request.Form["function"] == "login" ? data.Login(Broker, request.Form["loginid"], request.Form["passwd"]) : null;
			if (sessionId == null)
			{
				return Page("<div class=\"error\">ログインIDまたはパスワードが違います</div>");
			}
			response.Cookies[SessionCookie] = sessionId;
			return Page("<script>location.href = \"" + request.SiteUrl + "/app/" + sessionId + "/home.do\";</script>");
		}

		private string OrderTop(StubRequest request, StubData data, string sessionId)
		{
			int.TryParse(request.Form["brandCode"], out var code);
			var stock = data.Stock(code);
			var state = data.State(Broker, code);
			if (state == null)
			{
				return Page("<div class=\"error\">銘柄が見つかりません</div>");
			}
			int quantity;
			lock (data.Lock)
			{
				if (state.Suspended)
				{
					return Page("<h1>" + code + "</h1>\n<span class=\"suspended\">売買停止中</span>");
				}
				quantity = state.Quantity;
			}

			var orderToken = Guid.NewGuid().ToString("N");
			lock (orderTokens)
			{
				orderTokens[orderToken] = Tuple.Create(sessionId, code);
			}
			var html = new StringBuilder("<h1>" + code + "</h1>\n<table><tr><th>売建可能数</th><td class=\"short-able\">" + quantity.ToString("#,0") + "株</td></tr></table>\n");
			html.Append("<form name=\"orderForm\" method=\"post\">\n<select name=\"limitDate\">");
			for (var months = 6; months >= 1; months -= 5)
			{
				var limit = DateTime.Today.AddMonths(months).ToString("yyyyMMdd");
				html.Append("<option value=\"" + limit + "\">" + limit + "</option>");
			}
			html.Append("</select>\n");
			html.Append(Hidden("brandCode", code.ToString()) + Hidden("marketCode", "1") + Hidden("brandName", stock.Name)
				+ Hidden("orderToken", orderToken) + Hidden("marketName", "東証"));
			foreach (var field in OrderFields)
			{
				html.Append(Hidden(field, "1"));
			}
			return Page(html.Append("</form>").ToString());
		}

		private string Order(StubRequest request, StubData data, string sessionId, StubAccount account)
		{
			Tuple<string, int> token;
			lock (orderTokens)
			{
				orderTokens.TryGetValue(request.Form["orderToken"] ?? "", out token);
			}
			if (token == null || token.Item1 != sessionId || request.Form["brandCode"] != token.Item2.ToString()
				|| data.Stock(token.Item2).Name != request.Form["brandName"] || !int.TryParse(request.Form["orderQty"], out var quantity))
			{
				return Result("この銘柄は現在お取引いただけません");
			}
			switch (data.Order(account, token.Item2, quantity, request.Form["tradePwd"]))
			{
				case StubOrderResult.Accepted:
					return Result("ご注文を受け付けました");
				case StubOrderResult.WrongTradingPassword:
					return Result("取引暗証番号が正しくありません");
				case StubOrderResult.OverQuantity:
					return Result("売建可能数量を超えています");
				default:
					return Result("この銘柄は現在お取引いただけません");
			}
		}

		private string Result(string text)
		{
			return Page("<div class=\"result\">" + text + "</div>");
		}
	}
}
