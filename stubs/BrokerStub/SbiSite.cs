// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
using System;
using System.Collections.Generic;
using System.Text;

namespace BrokerStub
{
	/// <summary>
	/// The SBI site: the auth page hands out the tokens that the login post echoes; one POST address
	/// takes the login and the order (by _ControlID); the stock page shows the state and the order form.
	/// </summary>
	public sealed class SbiSite : StubSite
	{
		private const string Broker = "sbi";
		private const string SessionCookie = "sbi_session";

		private readonly Dictionary<string, string> authTokens = new Dictionary<string, string>();
		private readonly Dictionary<string, Tuple<string, int>> orderTokens = new Dictionary<string, Tuple<string, int>>();

		public override string Prefix => "/sbi";

		public override Encoding Encoding => Encoding.GetEncoding("Shift_JIS");

		public override string Handle(StubRequest request, StubResponse response, StubData data)
		{
			switch (request.Method + " " + request.Path)
			{
				case "GET /ETGate/auth":
					return Auth();
				case "POST /ETGate/":
					return request.Form["_ControlID"] == "login" ? Login(request, response, data)
						: request.Form["_ControlID"] == "order" ? Order(request, data)
						: Page("<div class=\"error\">不正な要求です</div>");
				case "GET /ETGate/stock":
					return Stock(request, data);
				case "GET /restriction":
					return Page("<h1>空売り規制銘柄</h1>\n" + RestrictionTable(data, Broker));
			}
			response.Status = 404;
			return Page("not found");
		}

		private string Auth()
		{
			var authInput = Guid.NewGuid().ToString("N");
			var forwardParams = Guid.NewGuid().ToString("N");
			lock (authTokens)
			{
				authTokens[authInput] = forwardParams;
			}
			return Page("<form name=\"loginForm\" method=\"post\">\n"
				+ Hidden("destPath", "/ETGate/top") + Hidden("breakStatus", "0") + Hidden("serverName", "stub")
				+ Hidden("authInputToken", authInput) + Hidden("forwardParamsToken", forwardParams)
				+ "</form>");
		}

		private string Login(StubRequest request, StubResponse response, StubData data)
		{
			bool tokensValid;
			lock (authTokens)
			{
				var authInput = request.Form["_AuthInputToken"] ?? "";
				tokensValid = authTokens.TryGetValue(authInput, out var forwardParams) && forwardParams == request.Form["_ForwardParamsToken"];
				authTokens.Remove(authInput);
			}
			var sessionId = tokensValid ? data.Login(Broker, request.Form["user_id"], request.Form["user_password"]) : null;
			if (sessionId == null)
			{
				return Page("<div class=\"error\">ユーザーネームまたはパスワードが違います</div>");
			}
			response.Cookies[SessionCookie] = sessionId;
			return Page("<div id=\"logout\"><a href=\"/ETGate/logout\">ログアウト</a></div>");
		}

		private string Stock(StubRequest request, StubData data)
		{
			var sessionId = request.Cookie(SessionCookie);
			if (data.Session(Broker, sessionId) == null)
			{
				return Page("<div class=\"error\">ログインしてください</div>");
			}
			int.TryParse(request.Query["code"], out var code);
			var stock = data.Stock(code);
			var state = data.State(Broker, code);
			if (state == null)
			{
				return Page("<div class=\"error\">銘柄が見つかりません</div>");
			}

			string stateText;
			lock (data.Lock)
			{
				stateText = state.Suspended ? "取引停止中" : state.Quantity == 0 ? "売建不可" : state.Quantity.ToString("#,0") + "株";
			}
			var identifier = Guid.NewGuid().ToString("N");
			lock (orderTokens)
			{
				orderTokens[identifier] = Tuple.Create(sessionId, code);
			}
			return Page("<h1>" + code + " " + stock.Name + "</h1>\n"
				+ "<table><tr><th>信用売</th><td class=\"short-state\">" + stateText + "</td></tr></table>\n"
				+ "<form name=\"orderForm\" method=\"post\">\n"
				+ Hidden("identifier", identifier) + Hidden("j_long", code.ToString()) + Hidden("j_short", "TKY")
				+ Hidden("in_j_long", code.ToString()) + Hidden("in_j_short", "TKY")
				+ Hidden("genbutsu_sell_endDay", DateTime.Now.ToString("yyyyMMdd")) + Hidden("genbutsu_sell_limit_price", stock.Price.ToString())
				+ Hidden("genbutsu_sell_qty", "0") + Hidden("groupId", "G1") + Hidden("accountType_credit_old_sp", "1")
				+ Hidden("marginDispType", "0") + Hidden("marginBuySell", "sell") + Hidden("hidden_marginSellFlg", "1")
				+ Hidden("hidden_findusi_sell_flg", "0") + Hidden("hidden_miitatuFlg", "0")
				+ "</form>");
		}

		private string Order(StubRequest request, StubData data)
		{
			var sessionId = request.Cookie(SessionCookie);
			var account = data.Session(Broker, sessionId);
			if (account == null)
			{
				return Page("<div class=\"error\">ログインしてください</div>");
			}
			Tuple<string, int> token;
			lock (orderTokens)
			{
				orderTokens.TryGetValue(request.Form["identifier"] ?? "", out token);
			}
			if (token == null || token.Item1 != sessionId || request.Form["j_long"] != token.Item2.ToString()
				|| !int.TryParse(request.Form["input_quantity"], out var quantity))
			{
				return Result("注文できない銘柄です");
			}
			switch (data.Order(account, token.Item2, quantity, request.Form["trade_pwd"]))
			{
				case StubOrderResult.Accepted:
					return Result("注文を受け付けました");
				case StubOrderResult.WrongTradingPassword:
					return Result("取引パスワードが正しくありません");
				case StubOrderResult.OverQuantity:
					return Result("売建可能数量を超えています");
				case StubOrderResult.Suspended:
					return Result("取引停止中のため注文できません");
				default:
					return Result("注文できない銘柄です");
			}
		}

		private string Result(string text)
		{
			return Page("<div class=\"result\">" + text + "</div>");
		}
	}
}
