/*
 * Drives a second brokerage website with the same three-step contract as the other access utility.
 * Login keeps the session cookies, CheckAvailableShortPosition keeps the stock page on success,
 * and OrderSaleSelling builds the order from that kept page. Five format and pattern fields are
 * replaced in the constructor by CipherUtility.DecryptString results that use PassGen.Pass; the
 * rest come straight from LocalStrings. Each response is read with regular expressions. Html holds
 * the page after most negative results and is empty otherwise.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// SBI証券用アクセスユーティリティクラスです。
	/// </summary>
	public class SbiAccessUtil : IAccessUtil
	{
		/// <summary>
		/// ログインPOSTパラメータ書式
		/// </summary>
		private readonly string ST_SBI_COLE_LOGIN = LocalStrings.Text145();

		/// <summary>
		/// 銘柄情報取得URL書式
		/// </summary>
		private readonly string URI_SBI_GET_STOCK_INFO_AND_CHECK = LocalStrings.Text146();

		/// <summary>
		/// 認証ページURL
		/// </summary>
		private readonly string SBI_AUTH = LocalStrings.Text147();

		/// <summary>
		/// 売注文POSTパラメータ書式
		/// </summary>
		private readonly string ST_SBI_GEN_MORE_ORDER2 = LocalStrings.Text148();

		/// <summary>
		/// 認証ページ解析用正規表現
		/// </summary>
		private readonly string RE_SBI_LOADING = LocalStrings.Text149();

		/// <summary>
		/// クッキー
		/// </summary>
		private CookieContainer cookieContainers = new CookieContainer();

		/// <summary>
		/// レスポンスの文字コード
		/// </summary>
		private readonly string HTTP_RESPONSE_CHARCODE = LocalStrings.Text150();

		/// <summary>
		/// 最後のHTMLテキスト
		/// </summary>
		public string Html { get; private set; }

		/// <summary>
		/// 最後のHTMLの文字コード
		/// </summary>
		public string CharCode { get { return HTTP_RESPONSE_CHARCODE; } }

		/// <summary>
		/// 売却時に保持した銘柄ごとのHTML
		/// </summary>
		private string KeepIdvStockInfo
		{
			get;
			set;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SbiAccessUtil()
		{
			// Readonly fields may be reassigned here because this is the constructor. Reading
			// PassGen.Pass runs PassGen's static constructor if it has not run yet.
			ST_SBI_COLE_LOGIN = CipherUtility.DecryptString(ST_SBI_COLE_LOGIN, PassGen.Pass);
			URI_SBI_GET_STOCK_INFO_AND_CHECK = CipherUtility.DecryptString(URI_SBI_GET_STOCK_INFO_AND_CHECK, PassGen.Pass);
			SBI_AUTH = CipherUtility.DecryptString(SBI_AUTH, PassGen.Pass);
			ST_SBI_GEN_MORE_ORDER2 = CipherUtility.DecryptString(ST_SBI_GEN_MORE_ORDER2, PassGen.Pass);
			RE_SBI_LOADING = CipherUtility.DecryptString(RE_SBI_LOADING, PassGen.Pass);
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

			var uri = SBI_AUTH;
			var referer = LocalStrings.Text151();
			var html = HttpUtility.GetHtml(uri, referer, CharCode);

			// The first page is fetched without the session cookies. RE_SBI_LOADING must match it,
			// and its five named groups supply the tokens for the login form; a miss gives -2.
			var regMatch = Regex.Match(html, RE_SBI_LOADING, RegexOptions.Singleline);
			if(!regMatch.Success)
			{
				Html = html;
				return -2;
			}

			// The group names come from Text152 to Text156, and OrderSaleSelling reads the same
			// five names from a different pattern.
			var _Grp_destPath = regMatch.Groups[LocalStrings.Text152()].Value;
			var _Grp_breakStatus = regMatch.Groups[LocalStrings.Text153()].Value;
			var _Grp_serverName = regMatch.Groups[LocalStrings.Text154()].Value;
			var _Grp_authInput_token = regMatch.Groups[LocalStrings.Text155()].Value;
			var _Grp_forwardParams_token = regMatch.Groups[LocalStrings.Text156()].Value;

			referer = LocalStrings.Text151();

			uri = LocalStrings.Text157();
			// As in the other utility's Login, a fresh container replaces the stored cookies only
			// after the Text168 check passes, so a failed login keeps the earlier session.
			var cookies = new CookieContainer();
			// Arguments are positional against the format set in the constructor. The id and
			// password come last and use UrlEncode's UTF-8 default.
			var postparm = string.Format(ST_SBI_COLE_LOGIN,
										LocalStrings.Text158(),
									_Grp_destPath,
									_Grp_breakStatus,
										_Grp_serverName,
									_Grp_authInput_token,
										LocalStrings.Text159(),
										string.Empty,
										string.Empty,
									_Grp_forwardParams_token,
										string.Empty,
										string.Empty,
										LocalStrings.Text160(),
										string.Empty,
										string.Empty,
									LocalStrings.Text161(),
										LocalStrings.Text160(),
									LocalStrings.Text160(),
									LocalStrings.Text162(),
										LocalStrings.Text163(),
										LocalStrings.Text164(),
										LocalStrings.Text165(),
										LocalStrings.Text166(),
										LocalStrings.Text167(),
										string.Empty,
										string.Empty,
									System.Web.HttpUtility.UrlEncode(loginId),
									System.Web.HttpUtility.UrlEncode(loginPassword));
			// The response callback is empty, so nothing is read from the raw response beyond the
			// returned HTML.
			html = HttpUtility.PostHtml(uri, referer, ref cookies, postparm, CharCode, response => { });

			regMatch = Regex.Match(html, LocalStrings.Text168(), RegexOptions.Singleline);
			if(!regMatch.Success)
			{
				Html = html;
				return -3;
			}

			cookieContainers = cookies;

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
		/// -4 銘柄情報取得失敗
		/// </returns>
		public int CheckAvailableShortPosition(int stockCode, out string info)
		{
			Html = String.Empty;
			info = String.Empty;

			// The URL takes only the stock code, so the session rests on the cookies that Login
			// stored.
			var uri = string.Format(URI_SBI_GET_STOCK_INFO_AND_CHECK, stockCode);
			var referer = LocalStrings.Text157();
			// 10000 is GetHtml's timeout in milliseconds.
			var html = HttpUtility.GetHtml(uri, referer, ref cookieContainers, CharCode, 10000);

			var regMatch = Regex.Match(html, LocalStrings.Text169(), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = html;
				return -4;
			}
			info = regMatch.Groups[1].Value;
			// A status equal to Text14 (ignoring case), or one containing Text170, gives 1 with
			// Html empty; info keeps the status either way.
			if (string.Compare(regMatch.Groups[1].Value, LocalStrings.Text14(), true) == 0)
			{
				Html = String.Empty;
				return 1;
			}

			if (regMatch.Groups[1].Value.Contains(LocalStrings.Text170()))
			{
				Html = string.Empty;
				return 1;
			}

			// The page is kept only on result 0, so OrderSaleSelling works on the page of the last
			// successful check.
			KeepIdvStockInfo = html;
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
		/// 2 取引中断 ※マザーズだったりJQSだったり
		/// </returns>
		public int OrderSaleSelling(int stockCode, int sellQuantity, bool tryOrderMax, string treatPassword)
		{
			Html = String.Empty;

			// Needs a prior CheckAvailableShortPosition that returned 0; until then
			// KeepIdvStockInfo is null and Regex.Match throws ArgumentNullException. Each of the
			// three patterns below returns its own code when it finds no match: -5, -6 or -7.
			var regMatch = Regex.Match(KeepIdvStockInfo, LocalStrings.Text171(), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = KeepIdvStockInfo;
				return -5;
			}
			var _Grp_identifier = regMatch.Groups[LocalStrings.Text152()].Value;
			var _Grp_j_long = regMatch.Groups[LocalStrings.Text153()].Value;
			var _Grp_j_short = regMatch.Groups[LocalStrings.Text154()].Value;
			var _Grp_in_j_long = regMatch.Groups[LocalStrings.Text155()].Value;
			var _Grp_in_j_short = regMatch.Groups[LocalStrings.Text156()].Value;

			regMatch = Regex.Match(KeepIdvStockInfo, LocalStrings.Text172(), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = KeepIdvStockInfo;
				return -6;
			}
			var _Grp_genbutsu_sell_endDay = regMatch.Groups[LocalStrings.Text173()].Value;
			var _Grp_genbutsu_sell_limit_price = regMatch.Groups[LocalStrings.Text174()].Value;
			var _Grp_genbutsu_sell_qty = regMatch.Groups[LocalStrings.Text175()].Value;

			regMatch = Regex.Match(KeepIdvStockInfo, LocalStrings.Text176(), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = KeepIdvStockInfo;
				return -7;
			}
			var _Grp_groupId = regMatch.Groups[LocalStrings.Text177()].Value;
			var _Grp_accountType_credit_old_sp = regMatch.Groups[LocalStrings.Text178()].Value;
			var _Grp_marginDispType = regMatch.Groups[LocalStrings.Text179()].Value;
			var _Grp_marginBuySell = regMatch.Groups[LocalStrings.Text180()].Value;
			var _Grp_hidden_marginSellFlg = regMatch.Groups[LocalStrings.Text163()].Value;
			var _Grp_hidden_findusi_sell_flg = regMatch.Groups[LocalStrings.Text181()].Value;
			var _Grp_hidden_miitatuFlg = regMatch.Groups[LocalStrings.Text182()].Value;

			// The end date is the local clock plus two calendar days, written as eight digits in
			// year-month-day order; UrlEncode leaves such digits unchanged.
			var _Grp_marginSellEndDay = System.Web.HttpUtility.UrlEncode(DateTime.Now.AddDays(2).ToString("yyyyMMdd"));

			// Arguments are positional against ST_SBI_GEN_MORE_ORDER2. sellQuantity goes in as
			// given, and the quantity, price, account type and trading password are URL-encoded
			// with the UTF-8 default.
			var postParm = string.Format(ST_SBI_GEN_MORE_ORDER2,
					LocalStrings.Text183()
					, _Grp_in_j_long
					, _Grp_j_long
					, string.Empty
					, _Grp_identifier
					, string.Empty
					, string.Empty
					, _Grp_j_short
					, string.Empty
					, _Grp_in_j_short
					, LocalStrings.Text159()
					, string.Empty
					, LocalStrings.Text160()
					, string.Empty
					, LocalStrings.Text184()
					, string.Empty
					, System.Web.HttpUtility.UrlEncode(_Grp_genbutsu_sell_qty)
					, System.Web.HttpUtility.UrlEncode(_Grp_genbutsu_sell_limit_price)
					, LocalStrings.Text185()
					, string.Empty
					, LocalStrings.Text186()
					, LocalStrings.Text187()
					, LocalStrings.Text187()
					, LocalStrings.Text160()
					, LocalStrings.Text186()
					, string.Empty
					, sellQuantity
					, string.Empty
					, LocalStrings.Text129()
					, LocalStrings.Text188()
					, LocalStrings.Text189()
					, _Grp_marginSellEndDay
					, LocalStrings.Text185()
					, LocalStrings.Text185()
					, LocalStrings.Text186()
					, System.Web.HttpUtility.UrlEncode(_Grp_accountType_credit_old_sp)
					, LocalStrings.Text129()
					, _Grp_groupId
					, LocalStrings.Text191()
					, LocalStrings.Text129()
					, LocalStrings.Text187()
					, LocalStrings.Text192()
					, LocalStrings.Text161()
					, _Grp_marginDispType
					, LocalStrings.Text193()
					, System.Web.HttpUtility.UrlEncode(treatPassword)
					, string.Empty
					, string.Empty
					, string.Empty
					);

			var referer = LocalStrings.Text157();
			var httpUri = LocalStrings.Text157();

			// The order is posted to the same address that is used as the referer, with the kept
			// session cookies.
			var html = HttpUtility.PostHtml(httpUri, referer, ref cookieContainers, postParm, CharCode, response => { });

			var reg_names = new string[] { LocalStrings.Text194(), LocalStrings.Text195(), LocalStrings.Text196(), LocalStrings.Text197(), LocalStrings.Text198() };
			// The result pattern is built as in the other utility: each name is wrapped in Text254
			// and Text255, and the pieces are joined by Text134. No match gives -8.
			regMatch = Regex.Match(html, string.Join(LocalStrings.Text134(), Array.ConvertAll(reg_names, x => LocalStrings.Text254() + x + LocalStrings.Text255())), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = html;
				return -8;
			}

			// An empty group 1 gives 2 here, while the other utility returns 3 for the same case;
			// Html stays empty.
			if (string.IsNullOrEmpty(regMatch.Groups[1].Value))
				return 2;

			return 0;
		}
	}
}
