/*
 * Talks to a brokerage website through HTTP form posts and reads each answer with regular
 * expressions taken from LocalStrings. Login stores the session cookies and a home URL.
 * CheckAvailableShortPosition uses both and, on success, keeps the page and the available
 * quantity. OrderSaleSelling builds its sell order from that kept page, so the three must be
 * called in that order. Html holds the response page after most negative results and is empty
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 楽天証券用アクセスユーティリティクラスです。
	/// </summary>
	public class RakutenAccessUtil : IAccessUtil
	{
		/// <summary>
		/// ログインURL
		/// </summary>
		private readonly string RAKUTEN_URL_LOGIN = LocalStrings.Text135();

		/// <summary>
		/// ログインPOSTパラメータ書式
		/// </summary>
		private readonly string ST_RAKUTEN_LOGIN = LocalStrings.Text136();

		/// <summary>
		/// 銘柄確認URL書式
		/// </summary>
		private readonly string RAKUTEN_URL_ORDER_TOP = LocalStrings.Text137();

		/// <summary>
		/// 銘柄確認POSTパラメータ書式
		/// </summary>
		private readonly string ST_RAKUTEN_ORDER_CHECK = LocalStrings.Text138();

		/// <summary>
		/// 売注文URL書式
		/// </summary>
		private readonly string RAKUTEN_SELL_URL = LocalStrings.Text139();

		/// <summary>
		/// 売注文POSTパラメータ書式
		/// </summary>
		private readonly string ST_RAKUTEN_ORDER_SELL1 = LocalStrings.Text140();
		/// <summary>
		/// The four SELL parts are concatenated after Text124 into one format string in
		/// OrderSaleSelling, so the placeholders in all four index one shared argument list.
		/// </summary>
		private readonly string ST_RAKUTEN_ORDER_SELL2 = LocalStrings.Text141();
		private readonly string ST_RAKUTEN_ORDER_SELL3 = LocalStrings.Text142();
		private readonly string ST_RAKUTEN_ORDER_SELL4 = LocalStrings.Text143();

		/// <summary>
		/// クッキー
		/// </summary>
		private CookieContainer cookieContainers = new CookieContainer();

		/// <summary>
		/// ログイン後のホームURL
		/// </summary>
		private string homeURL = "";

		/// <summary>
		/// レスポンスの文字コード
		/// </summary>
		private readonly string HTTP_RESPONSE_CHARCODE = LocalStrings.Text144();

		/// <summary>
		/// 最後のHTMLテキスト
		/// </summary>
		public string Html { get; private set; }

		/// <summary>
		/// 最後のHTMLの文字コード
		/// </summary>
		public string CharCode { get { return HTTP_RESPONSE_CHARCODE; } }

		/// <summary>
		/// 売却時に保持した信用売建可能数
		/// </summary>
		private long KeepAvailableQuantity
		{
			get;
			set;
		}

		/// <summary>
		/// 売却時に保持した銘柄ごとのHTML
		/// </summary>
		private string KeepIdvStockInfo
		{
			get;
			set;
		}

		/// <summary>
		/// ログイン
		/// </summary>
		/// <param name="loginId">ログインID</param>
		/// <param name="loginPassword">ログインパスワード</param>
		/// <returns>
		/// 0 正常終了
		/// -1 ログイン情報不足
		/// -2 ログイン失敗 ※ログインIDかパスワードを間違えている
		/// -3 ログイン失敗 ※非公開でエラー
		/// </returns>
		public int Login(string loginId, string loginPassword)
		{
			Html = String.Empty;

			if (String.IsNullOrWhiteSpace(loginId) || String.IsNullOrWhiteSpace(loginPassword))
			{
				Html = String.Empty;
				return -1;
			}

			// A fresh container is used so the stored session is replaced only when login fully
			// succeeds. After -2 or -3, the earlier cookies and homeURL stay in place.
			var cookies = new CookieContainer();

			var uri = RAKUTEN_URL_LOGIN;
			var referer = LocalStrings.Text90();
			// The id and password are URL-encoded in the encoding named by Text125, not in
			// UrlEncode's UTF-8 default.
			var postparm = string.Format(ST_RAKUTEN_LOGIN, "login", System.Web.HttpUtility.UrlEncode(loginId, System.Text.Encoding.GetEncoding(LocalStrings.Text125())), System.Web.HttpUtility.UrlEncode(loginPassword, System.Text.Encoding.GetEncoding(LocalStrings.Text125())));

			var result = HttpUtility.PostHtml(uri, referer, ref cookies, postparm, CharCode);
			var regMatch = Regex.Match(result, LocalStrings.Text92());
			if (!regMatch.Success)
			{
				Html = result;
				return -2;
			}

			// Group 1 of the first match is searched again, and group 1 of that inner match
			// becomes the home URL that the later request URLs are built from.
			var src = regMatch.Groups[1].Value;
			regMatch = Regex.Match(src, LocalStrings.Text93());
			if (!regMatch.Success)
			{
				Html = result;
				return -3;
			}

			cookieContainers = cookies;
			homeURL = regMatch.Groups[1].Value;

			return 0;
		}

		/// <summary>
		/// 信用売建可能な株か調べる。
		/// </summary>
		/// <param name="stockCode">銘柄コード</param>
		/// <param name="info">状態などの追加情報</param>
		/// <returns>
		/// 0 正常終了
		/// 1 取引中断 ※マザーズだったりJQSだったり
		/// 2 対象外 ※信用取引出来ない
		/// -4 銘柄情報取得失敗
		/// </returns>
		public int CheckAvailableShortPosition(int stockCode, out string info)
		{
			Html = String.Empty;
			info = String.Empty;
			// homeURL stays empty until Login succeeds, so this call needs a successful Login
			// first.
			var url = string.Format(RAKUTEN_URL_ORDER_TOP, this.homeURL);
			var referer = string.Format(LocalStrings.Text94(), this.homeURL);
			var postparm = string.Format(ST_RAKUTEN_ORDER_CHECK, stockCode, "lstStockLeftHdlSelMatter", 0, "", "", 1, "", "", 20, "");
			var result = HttpUtility.PostHtml(url, referer, ref cookieContainers, postparm, CharCode);
			var regMatch = Regex.Match(result, LocalStrings.Text96());
			// This check runs before the quantity pattern, so a page matching Text96 is reported
			// as 1 even if it also shows a quantity.
			if (regMatch.Success)
			{
				Html = String.Empty;
				return 1;
			}

			regMatch = Regex.Match(result, LocalStrings.Text97());
			if (!regMatch.Success)
			{
				Html = result;
				return -4;
			}

			// info carries the raw quantity text plus "信用", for example "1,200信用", while the
			// commas are removed for parsing, which gives 1200.
			info = regMatch.Groups[1].Value + "信用";
			long availableQuantity = 0;
			// A parse failure leaves availableQuantity at 0 and is reported as 2 (not eligible), not
			// as an error.
			long.TryParse(regMatch.Groups[1].Value.Replace(",", ""),out availableQuantity);
			if(availableQuantity <= 0)
			{
				Html = String.Empty;
				return 2;
			}

			// Both values are kept only on result 0, so OrderSaleSelling uses the page from the
			// last successful check, and that page may belong to a different stock code.
			KeepAvailableQuantity = availableQuantity;
			KeepIdvStockInfo = result;
			return 0;
		}

		/// <summary>
		/// 売注文する
		/// </summary>
		/// <param name="stockCode">銘柄コード</param>
		/// <param name="sellQuantity">売却数量</param>
		/// <param name="tryOrderMax">売却可能な数量で売ることを試すのか</param>
		/// <param name="treatPassword">取引パスワード</param>
		/// <returns>
		/// 0 正常終了
		/// 3 WEB取引が出来ないエラー
		/// </returns>
		public int OrderSaleSelling(int stockCode, int sellQuantity, bool tryOrderMax, string treatPassword)
		{
			Html = String.Empty;
			var deadlineList = new List<string>();

			// Needs a prior CheckAvailableShortPosition that returned 0; until then
			// KeepIdvStockInfo is null and Regex.Match throws ArgumentNullException. Group 1 of
			// Text98 bounds the section that is searched for the deadline values.
			var regMatch = Regex.Match(KeepIdvStockInfo, LocalStrings.Text98(), RegexOptions.Singleline);
			if(!regMatch.Success)
			{
				Html = KeepIdvStockInfo;
				return -5;
			}
			var matchCollection = Regex.Matches(regMatch.Groups[1].Value, LocalStrings.Text99(), RegexOptions.Singleline);
			foreach(Match match in matchCollection)
			{
				if(!match.Success)
				{
					Html = KeepIdvStockInfo;
					return -6;
				}

				// Every matched value is collected, but only deadlineList[0] is sent with the
				// order.
				deadlineList.Add(match.Groups[1].Value);
			}
			if(deadlineList.Count <= 0)
			{
				Html = KeepIdvStockInfo;
				return -7;
			}

			var hiddenNames = new List<string>()
			{
				LocalStrings.Text100(),
				LocalStrings.Text101(),
				LocalStrings.Text102(),
				LocalStrings.Text103(),
				LocalStrings.Text104(),
				LocalStrings.Text105(),
				LocalStrings.Text106(),
				LocalStrings.Text107(),
				LocalStrings.Text108(),
				LocalStrings.Text109(),
				LocalStrings.Text110(),
				LocalStrings.Text111(),
				LocalStrings.Text112(),
				LocalStrings.Text113(),
				LocalStrings.Text114(),
				LocalStrings.Text115(),
				LocalStrings.Text116(),
				LocalStrings.Text117(),
				LocalStrings.Text118(),
				LocalStrings.Text119(),
				LocalStrings.Text120(),
				LocalStrings.Text121(),
			};

			var hiddenValues = new Dictionary<string, string>();
			foreach(var hiddenName in hiddenNames)
			{
				// Each name in hiddenNames is both inserted into the pattern and used as a named
				// group; a duplicate name makes hiddenValues.Add throw.
				regMatch = Regex.Match(KeepIdvStockInfo, String.Format(LocalStrings.Text122(), hiddenName));
				// A single missing field aborts the order with -8 before anything is posted.
				if (!regMatch.Success)
				{
					Html = KeepIdvStockInfo;
					return -8;
				}
				hiddenValues.Add(hiddenName, regMatch.Groups[hiddenName].Value);
			}
			var OrderCount = sellQuantity;
			// With tryOrderMax the amount is capped at the kept quantity: 500 requested with 300
			// available sends 300. Without tryOrderMax, 500 is sent unchanged.
			if (tryOrderMax == true)
			{
				if(sellQuantity > KeepAvailableQuantity)
					OrderCount = (int)KeepAvailableQuantity;
			}

			var url = string.Format(RAKUTEN_SELL_URL, homeURL);
			var referer = string.Format(LocalStrings.Text123(), homeURL, stockCode);
			// Arguments are positional, so each must stay at the index its placeholder in the
			// combined format expects, and deadlineList[0] appears at three indexes. Two hidden
			// values and the trading password are URL-encoded in the encoding named by Text125;
			// the other hidden values go in as found in the page.
			var rakutenPostParm = string.Format(LocalStrings.Text124() + ST_RAKUTEN_ORDER_SELL1 + ST_RAKUTEN_ORDER_SELL2 + ST_RAKUTEN_ORDER_SELL3 + ST_RAKUTEN_ORDER_SELL4,
					   hiddenValues[LocalStrings.Text106()],
					   1,
					   deadlineList[0],
					   hiddenValues[LocalStrings.Text115()],
					   0,
					   hiddenValues[LocalStrings.Text101()],
					   System.Web.HttpUtility.UrlEncode(hiddenValues[LocalStrings.Text102()], System.Text.Encoding.GetEncoding(LocalStrings.Text125())),
					   LocalStrings.Text126(),
					   1,
					   hiddenValues[LocalStrings.Text103()],
					   hiddenValues[LocalStrings.Text113()],
					   1,
					   hiddenValues[LocalStrings.Text109()],
					   System.Web.HttpUtility.UrlEncode(hiddenValues[LocalStrings.Text104()], System.Text.Encoding.GetEncoding(LocalStrings.Text125())),
					   1,
					   string.Empty,
					   hiddenValues[LocalStrings.Text120()],
					   hiddenValues[LocalStrings.Text121()],
					   hiddenValues[LocalStrings.Text117()],
					   hiddenValues[LocalStrings.Text118()],
					   hiddenValues[LocalStrings.Text119()],
					   4,
					   hiddenValues[LocalStrings.Text107()],
					   LocalStrings.Text7(),
					   hiddenValues[LocalStrings.Text100()],
					   OrderCount,
					   string.Empty,
					   deadlineList[0],
					   LocalStrings.Text127(),
					   LocalStrings.Text128(),
					   System.Web.HttpUtility.UrlEncode(treatPassword, System.Text.Encoding.GetEncoding(LocalStrings.Text125())),
					   1,
					   string.Empty,
					   1,
					   string.Empty,
					   1,
					   deadlineList[0],
					   hiddenValues[LocalStrings.Text114()],
					   hiddenValues[LocalStrings.Text105()],
					   hiddenValues[LocalStrings.Text112()],
					   LocalStrings.Text129(),
					   string.Empty,
					   hiddenValues[LocalStrings.Text111()],
					   hiddenValues[LocalStrings.Text110()]);

			var result = HttpUtility.PostHtml(url, referer, ref cookieContainers, rakutenPostParm, CharCode);

			var reg_names = new string[] { LocalStrings.Text130(), LocalStrings.Text131(), LocalStrings.Text132(), LocalStrings.Text133() };
			// Each name is wrapped in Text254 and Text255, and the pieces are joined with Text134
			// into one pattern; no match at all gives -9, with the page kept in Html.
			regMatch = Regex.Match(result, string.Join(LocalStrings.Text134(), Array.ConvertAll(reg_names, x => LocalStrings.Text254() + x + LocalStrings.Text255())), RegexOptions.Singleline);
			if(!regMatch.Success)
			{
				Html = result;
				return -9;
			}

			// Group 1 is the first capturing group of the joined pattern. When the part holding it
			// took no part in the match, its value is empty, and 3 is returned with Html left
			// empty.
			if (string.IsNullOrEmpty(regMatch.Groups[1].Value))
				return 3;

			return 0;
		}
	}
}
