namespace ShortPositionRestorationChecker
{
	using NLog;

	/// <summary>
	/// アクセス用ユーティリティクラスです。
	/// </summary>
	public class AccessUtilEx : IAccessUtil
	{
		/// <summary>
		/// ロガー
		/// </summary>
		private static ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// ログインアクセスユーティリティクラスの参照
		/// </summary>
		private IAccessUtil sub;

		/// <summary>
		/// 再ログインまでの残り回数
		/// </summary>
		private volatile int LoginCount;

		/// <summary>
		/// ログインが実施できているか
		/// </summary>
		private volatile bool HasLoggedIn;

		/// <summary>
		/// 最後のHTMLテキスト
		/// </summary>
		public string Html { get; private set; }

		/// <summary>
		/// 最後のHTMLの文字コード
		/// </summary>
		public string CharCode
		{
			get
			{
				return this.sub.CharCode;
			}
		}

		/// <summary>
		/// 再ログインまでの回数
		/// </summary>
		private readonly int RetryCount = 10;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="util">アクセス系アクセスユーティリティ</param>
		public AccessUtilEx(IAccessUtil util)
		{
			this.LoginCount = RetryCount;
			this.HasLoggedIn = false;

			this.sub = util;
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
			if (string.IsNullOrWhiteSpace(loginId) || string.IsNullOrWhiteSpace(loginPassword))
			{
				this.LoginCount = RetryCount;
				Logger.Info(@"did she.login = false");
				this.Html = "";
				return -1;
			}

			var result = 0;
			// The post-decrement runs only when the flag is true, because it is evaluated first. A
			// real login happens on the first call or after ten skipped calls. For example, with a
			// count of 10, calls 2 to 11 are skipped and call 12 logs in again.
			if (this.LoginCount-- <= 0 || !HasLoggedIn)
			{
				result = this.sub.Login(loginId, loginPassword);
				Logger.Info(string.Format(@"try she.login {0}", result));
				// On failure the counter stays spent, so the next call retries immediately.
				if (result == 0)
				{
					this.LoginCount = RetryCount;
					this.HasLoggedIn = true;
				}
			}

			// On a skipped login, this copies the inner object's last HTML and returns 0.
			this.Html = this.sub.Html;
			return result;
		}

		public int CheckAvailableShortPosition(int stockCode, out string info)
		{
			var result = this.sub.CheckAvailableShortPosition(stockCode, out info);
			this.Html = this.sub.Html;
			return result;
		}

		public int OrderSaleSelling(int stockCode, int sellQuantity, bool tryOrderMax, string treatPassword)
		{
			var result = this.sub.OrderSaleSelling(stockCode, sellQuantity, tryOrderMax, treatPassword);
			this.Html = this.sub.Html;
			return result;
		}
	}
}
