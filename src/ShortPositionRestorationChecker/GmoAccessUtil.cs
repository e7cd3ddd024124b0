/*
 * Scrapes the broker site under AppSettings.Instance.GmoUrl: Login stores session cookies,
 * CheckAvailableShortPosition reads a stock's order page and, when shares can be shorted, keeps
 * that page and quantity, and OrderSaleSelling posts a sell order built from the kept page's
 * hidden fields. The calls must run in that order, since the order relies on the last successful
 * check. Html is cleared at each call's start and holds the reply on most failure paths.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// GMOクリック証券用アクセスユーティリティクラスです。
	/// </summary>
	public class GmoAccessUtil : IAccessUtil
	{
		/// <summary>
		/// クッキー
		/// </summary>
		private CookieContainer cookieContainers = new CookieContainer();

		/// <summary>
		/// レスポンスの文字コード
		/// </summary>
		private readonly string HTTP_RESPONSE_CHARCODE = LocalStrings.Text273();

		/// <summary>
		/// 最後のHTMLテキスト
		/// </summary>
		public string Html { get; private set; }

		/// <summary>
		/// 最後のHTMLの文字コード
		/// </summary>
		public string CharCode { get { return HTTP_RESPONSE_CHARCODE; } }

		/// <summary>
		/// 確認時に保持した信用売建可能数
		/// </summary>
		private long KeepAvailableQuantity
		{
			get;
			set;
		}

		/// <summary>
		/// 確認時に保持した銘柄ごとのHTML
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
				return -1;
			}

			// 成功した場合のみクッキーを差し替える
			var cookies = new CookieContainer();

			var uri = LocalStrings.Text260();
			var postparm = string.Format(LocalStrings.Text261(), System.Web.HttpUtility.UrlEncode(loginId), System.Web.HttpUtility.UrlEncode(loginPassword));
			var html = HttpUtility.PostHtml(uri, uri, ref cookies, postparm, CharCode);

			// Success is judged only by the logout link; without it, the error paragraph separates
			// wrong credentials (-2) from anything else (-3).
			if (!Regex.IsMatch(html, LocalStrings.Text262()))
			{
				Html = html;
				return Regex.IsMatch(html, LocalStrings.Text263()) ? -2 : -3;
			}

			cookieContainers = cookies;
			return 0;
		}

		/// <summary>
		/// 信用売建可能な株か調べる。
		/// </summary>
		/// <param name="stockCode">銘柄コード</param>
		/// <param name="info">売建可能数</param>
		/// <returns>
		/// 0 正常終了
		/// 1 取引中断
		/// 2 売建可能数なし
		/// -4 銘柄情報取得失敗
		/// </returns>
		public int CheckAvailableShortPosition(int stockCode, out string info)
		{
			Html = String.Empty;
			info = String.Empty;

			var uri = string.Format(LocalStrings.Text264(), stockCode);
			var html = HttpUtility.GetHtml(uri, LocalStrings.Text260(), ref cookieContainers, CharCode);

			// Tested before the quantity, so a halted stock returns 1 even if a quantity shows;
			// Html and info stay empty here.
			if (Regex.IsMatch(html, LocalStrings.Text265()))
			{
				return 1;
			}

			var regMatch = Regex.Match(html, LocalStrings.Text266());
			if (!regMatch.Success)
			{
				Html = html;
				return -4;
			}

			info = regMatch.Groups[1].Value;
			// Commas are removed, e.g. "1,200" becomes 1200; unparsable text leaves 0 and returns
			// 2, with info still holding the raw text.
			long.TryParse(info.Replace(",", ""), out var availableQuantity);
			if (availableQuantity <= 0)
			{
				return 2;
			}

			// 売注文で使用する
			KeepAvailableQuantity = availableQuantity;
			// Stored only on success, so a check returning 1, 2 or -4 leaves the previous stock's
			// page and quantity in place.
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
		/// 3 注文拒否
		/// -5 注文フォーム取得失敗
		/// -6 注文結果解析失敗
		/// </returns>
		public int OrderSaleSelling(int stockCode, int sellQuantity, bool tryOrderMax, string treatPassword)
		{
			Html = String.Empty;

			// Requires an earlier check that returned 0, since KeepIdvStockInfo is null until
			// then; Singleline lets the form span lines.
			var regMatch = Regex.Match(KeepIdvStockInfo, LocalStrings.Text267(), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = KeepIdvStockInfo;
				return -5;
			}
			// Each hidden input becomes "name=value&" with the value URL-encoded, e.g.
			// "token=ab&mode=1&", which Text271 prefixes to quantity and password.
			var hidden = string.Concat(Regex.Matches(regMatch.Groups[1].Value, LocalStrings.Text268()).Cast<Match>()
				.Select(x => string.Format(LocalStrings.Text270(), x.Groups[1].Value, System.Web.HttpUtility.UrlEncode(x.Groups[2].Value))));

			var OrderCount = sellQuantity;
			// With tryOrderMax, 500 requested against 300 kept sends 300; without it the request
			// is sent unchanged.
			if (tryOrderMax && sellQuantity > KeepAvailableQuantity)
			{
				OrderCount = (int)KeepAvailableQuantity;
			}

			var postParm = string.Format(LocalStrings.Text271(), hidden, OrderCount, System.Web.HttpUtility.UrlEncode(treatPassword));
			var referer = string.Format(LocalStrings.Text264(), stockCode);
			var html = HttpUtility.PostHtml(LocalStrings.Text269(), referer, ref cookieContainers, postParm, CharCode);

			var reg_names = new string[] { LocalStrings.Text272(), LocalStrings.Text263() };
			// Builds "(acceptance)|(error paragraph)"; group 1 is non-empty only for acceptance,
			// so the error alone gives 3 and neither gives -6.
			regMatch = Regex.Match(html, string.Join(LocalStrings.Text134(), reg_names.Select(x => LocalStrings.Text254() + x + LocalStrings.Text255())), RegexOptions.Singleline);
			if (!regMatch.Success)
			{
				Html = html;
				return -6;
			}

			if (string.IsNullOrEmpty(regMatch.Groups[1].Value))
			{
				Html = html;
				return 3;
			}

			return 0;
		}
	}
}
