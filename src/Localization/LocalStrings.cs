/*
 * Supplies every fixed string the program uses: regular-expression patterns that pick fields out
 * of broker and quote pages, composite format strings for request bodies, file names and log
 * lines, encoding names, and property names for change notifications. Members that build an
 * address read AppSettings.Instance on each call, so a changed base URL takes effect on the next
 * call. A caller's string.Format must supply an argument for every placeholder index a format
 * contains, or it throws FormatException.
 */
using Properties;
using ShortPositionRestorationChecker;

namespace Localization
{
	/// <summary>
	/// 画面・ログ・ファイル名・各サイトのアドレスや解析パターンの文字列です。
	/// </summary>
	public static class LocalStrings
	{
		#region SBI・楽天
		// 暗号化したパスに各サイトのアドレスを付けて、SbiAccessUtil が復号できるよう暗号化し直す
		private static string Sealed(string siteUrl, string sealedPath) => CipherUtility.EncryptString(siteUrl + CipherUtility.DecryptString(sealedPath, PassGen.Pass), PassGen.Pass);

		public static string Text1() => "";
		public static string Text7() => "3";
		public static string Text14() => "売建不可";
		public static string Text46() => "SPRobotSettings.txt";
		public static string Text80() => ",";
		public static string Text90() => AppSettings.Instance.RakutenUrl + "/restriction";

		// 楽天証券
		public static string Text92() => "location\\.href\\s*=\\s*\"([^\"]+)\"";
		/// <summary>
		/// Group 1 is everything before a trailing /home.do, and the anchors require the whole
		/// input to end there; Text94 rebuilds the address, e.g. a captured base "x/app" formats
		/// back to "x/app/home.do".
		/// </summary>
		public static string Text93() => "^(.+)/home\\.do$";
		public static string Text94() => "{0}/home.do";
		public static string Text96() => "class=\"suspended\"";
		/// <summary>
		/// Group 1 keeps thousands commas, e.g. "1,200" from "1,200株", so a reader must strip them
		/// before parsing a number.
		/// </summary>
		public static string Text97() => "<td class=\"short-able\">([\\d,]+)株</td>";
		/// <summary>
		/// The lazy .*? stops at the first &lt;/select&gt;, and it crosses line breaks only when
		/// the caller passes RegexOptions.Singleline.
		/// </summary>
		public static string Text98() => "<select name=\"limitDate\">(.*?)</select>";
		public static string Text99() => "<option value=\"(\\d+)\"";
		public static string Text100() => "brandCode";
		public static string Text101() => "marketCode";
		public static string Text102() => "brandName";
		public static string Text103() => "orderToken";
		public static string Text104() => "marketName";
		public static string Text105() => "accountType";
		public static string Text106() => "actionCode";
		public static string Text107() => "sessionKey";
		public static string Text108() => "displayMode";
		public static string Text109() => "priceType";
		public static string Text110() => "execCondition";
		public static string Text111() => "orderType";
		public static string Text112() => "taxType";
		public static string Text113() => "tradeType";
		public static string Text114() => "marginType";
		public static string Text115() => "pageId";
		public static string Text116() => "checkDigit";
		public static string Text117() => "courseType";
		public static string Text118() => "paymentType";
		public static string Text119() => "holdType";
		public static string Text120() => "specifyType";
		public static string Text121() => "inputMode";
		/// <summary>
		/// Formatting with a field name fills both {0} places, e.g. Text103 gives name="orderToken"
		/// value="(?&lt;orderToken&gt;[^"]*)", so the value is read back by that group name; the
		/// name must be a valid group name with no regex metacharacters.
		/// </summary>
		public static string Text122() => "name=\"{0}\" value=\"(?<{0}>[^\"]*)\"";
		public static string Text123() => "{0}/order.do?code={1}";
		/// <summary>
		/// Placeholders run {0}–{7}, and the trailing "&amp;" lets another parameter string follow
		/// directly.
		/// </summary>
		public static string Text124() => "actionCode={0}&stepNo={1}&limitDate={2}&pageId={3}&priceMode={4}&marketCode={5}&brandName={6}&orderKind={7}&";
		public static string Text125() => "Shift_JIS";
		public static string Text126() => "margin";
		public static string Text127() => "normal";
		public static string Text128() => "sell";
		public static string Text129() => "0";
		/// <summary>
		/// Text130–Text133 are literal texts looked for in an order reply; the acceptance text is
		/// identical to Text272.
		/// </summary>
		public static string Text130() => "ご注文を受け付けました";
		public static string Text131() => "取引暗証番号が正しくありません";
		public static string Text132() => "売建可能数量を超えています";
		public static string Text133() => "この銘柄は現在お取引いただけません";
		public static string Text134() => "|";
		public static string Text135() => AppSettings.Instance.RakutenUrl + "/app/login.do";
		/// <summary>
		/// The values go into the body verbatim, so they must be URL-encoded before formatting, as
		/// GmoAccessUtil.Login does for its own body.
		/// </summary>
		public static string Text136() => "function={0}&loginid={1}&passwd={2}";
		public static string Text137() => "{0}/order_top.do";
		public static string Text138() => "brandCode={0}&eventType={1}&page={2}&sort={3}&filter={4}&mode={5}&market={6}&cond={7}&rows={8}&extra={9}";
		public static string Text139() => "{0}/order_confirm.do";
		/// <summary>
		/// Text140–Text143 number their placeholders {8}–{43}, continuing after Text124's {0}–{7};
		/// each piece formats only with an argument array reaching its highest index, e.g. Text143
		/// needs 44 arguments.
		/// </summary>
		public static string Text140() => "confirmFlg={8}&orderToken={9}&tradeType={10}&marginFlg={11}&priceType={12}&marketName={13}&sameFlg={14}&price={15}&";
		public static string Text141() => "specifyType={16}&inputMode={17}&courseType={18}&paymentType={19}&holdType={20}&periodType={21}&sessionKey={22}&side={23}&brandCode={24}&orderQty={25}&";
		public static string Text142() => "note={26}&expireDate={27}&execKind={28}&orderMethod={29}&tradePwd={30}&agree1={31}&memo1={32}&agree2={33}&memo2={34}&agree3={35}&";
		public static string Text143() => "periodDate={36}&marginType={37}&accountType={38}&taxType={39}&extraFlg={40}&memo3={41}&orderType={42}&execCondition={43}";
		public static string Text144() => "Shift_JIS";

		// SBI証券 (145-149 は暗号化したまま)
		public static string Text145() => "oJtGM7dzJPv7y+JqZRr2ui9iP5BbxM6bjupE7jD4GD9/rH03RVnGh4864pIeJzL5LCUAZ/JQisrv516SzD+5iwlXnSYvEDP0vpN6kLp3c5k9SgcJuwBEFl5SvDRZ18dRXQYHTOzPvFKOUq20e3tVMBgJW6fU3Hg0Ly/IkqBX0CpTItdEAI5ThXUVTxmBDrIMzcwcd3eW+04vxIbRCcqeXq62443vi2MWeKLn7GJQAohhAlp+8TT/7Zr4jXV4TxWAO7NZfpday9zy5WS092hM5oJO49zZ6utkP5B7jxtSnrAIPxr+ozeF/Ui+oxkLBaDkytASX7PnqsiVczI8iQ5LbEy0vrlyHFBhX/hsgKKmQiAG0z4J14+Xxl5abM1AmZLMHk4GlTTPan1kfMA6lxBoxPNrRPHq6B4MCvOafvyqlG36md0HmMVf4U7x1b4s/QVrDkDmYRm5CEKH0g0oo9tPYSsK+Nxio2StOt1IxbcudR4vwH0r/MeMFw7rVicUgHAavOm6UNUCpAB37mZUFMAnLVISviJh0mPS76ITyrAeKwo=";
		/// <summary>
		/// Sealed decrypts the stored path with PassGen.Pass, prefixes the current SbiUrl and
		/// encrypts the whole again; because EncryptString draws a fresh random IV, each call
		/// returns a different Base64 string for the same input, so results can be compared only
		/// after decrypting.
		/// </summary>
		public static string Text146() => Sealed(AppSettings.Instance.SbiUrl, "DwbMcKX6EMej8IRKs5pCksBoFp8ZiERr0k2E0BQo+3IQ9Nj2JpE66tWFGEgRdk82");
		/// <summary>
		/// Same construction as Text146; a wrong PassGen.Pass makes the inner DecryptString throw
		/// from this call.
		/// </summary>
		public static string Text147() => Sealed(AppSettings.Instance.SbiUrl, "Fa07WvQkAooeBmmewwGuzLRAxjgNcuJLAKxEfpsCs0I=");
		public static string Text148() => "YNnp4IbQMfnye/Xdiq1ZBjYdanQi5QPs1dU10zYpbFh2SErThboJBgyV/dq48y5fehukV45mwR3NxNYFkZ91i+r8DRF0Fua/7zzU4riM8KFXhU/k4s6Wt5qOzFbMTChhvDqBkge9scC5Xm4Ie+xyBSmFtErQolH8pAGmtnT7SUZKthsK0ID27bA3+kz4Dtu4TPwS1n5V4ITrGpdNl01sUy8BGOLe3T1w8Kb5vLYy4iWMk86gA+MiY09y27ssynEqtApnTVROCpP4UHioTQmE2Azg7D2kRkX64dxa+rXYe4A4eExN+ErpaCTAwLLYPSj243jyScdBdrWOcRT8I/fGaWmXwE2Pg4qFeZyFx5hCTr8KSezjOYVzTG+oxsXAPrB+dV+tf4PJpzGzHwfIbhjiTYg674XAeJdBt0FwIRr5tntS7n3eTYG47T1K88eEZLL0GPvpYyR+afgs1df8S5ggdfcXxpoQU2MWxORxIAkArFYt93PIk7lgtMh1diIZX1KsYoH60AsQEOQoXq4KJKS3FzH7F7IuQcdnQQSIYC/qPRwctgR0bd0iJYUiayUK7nkLYmewzMbnqf6B6vGwi+3LWARDCg7eYnNs8VDeU1rjKXwXU6kKqOzD7qEXag9Nhr37LqUqaLVerKppymEnaIHup8/mcSeXBjqyUuewa+IUPVs9A28N+hiXayBl//xQ3CaKFxQXqGtlKdfmWmb2K5uI4swZA4V9+ox3f7c0seVQdjAKcELLa4K/2JmEqnhM36TYisi++atbqojGuE17f7A8YDvOsHq04oTZurZ0VUipdRZgMNxi4xwc1LbOKUacB7kxXlAm1ALF0pwdoHZiecQ0ySqN+cjhhjdlraUfUz94seBiar4w0ndbBeRONcmLClJXrNbbu6ilcgmN56jfDYhb1OZ3r66EpCNX8dYpb4WVHxyngxaN+QkyTNT5SV9pl07uKuTNc8DGOYpHBrcrIGUV8+FUnl2u89Peo3J97WgPfkAimgVDEPPm4CyIlqAhBuUPTF45nkxBlCbI0mzwYVpBhzVc0tYF3ceCKtZy56OHaroxwmv2KWhSHu/JFhmeRtMbb5M/1W9UL7AsFSpNfMTh757I6RGOFnsdI9ukDf7g/mQGKmhSMu/suS8sUcHVAoja";
		public static string Text149() => "JHFhkjtcuV88c5x7ND8y6HMMbXqyXDnBvE4U4N3LpPGjhxwQyp1YFaWc1kyg+ZMgyE0zHKL2KcgFuiJROdwuThV/XHPU2Pu9DpV7NbWDmO1NecU9hidF6ITdJxMK3gGPxWGw2ebAEIyEPbQX1jYdnNkeYUsFpMDdy7gY8ejg/kvPVlojSBmG6h0Izb002CAMk1jNh7KxxEFhcmmXvuxHu/vP9ItZ9FYz+/NL7cNiqyA/zqVhV/ZPjX4bdKBk2ieV0GZpdps0y8+gyXh+D655bzNCZE9p2l23xeFLvv7T4SHYRHFqxP6R9GRNFprc+3TV";
		public static string Text150() => "Shift_JIS";
		public static string Text151() => AppSettings.Instance.SbiUrl + "/ETGate/";
		public static string Text152() => "v1";
		public static string Text153() => "v2";
		public static string Text154() => "v3";
		public static string Text155() => "v4";
		public static string Text156() => "v5";
		public static string Text157() => AppSettings.Instance.SbiUrl + "/ETGate/";
		public static string Text158() => "login";
		public static string Text159() => "default";
		public static string Text160() => "1";
		public static string Text161() => "submit";
		public static string Text162() => "ja";
		public static string Text163() => "marginFlg";
		public static string Text164() => "pc";
		public static string Text165() => "full";
		public static string Text166() => "2";
		public static string Text167() => "normal";
		public static string Text168() => "id=\"logout\"";
		public static string Text169() => "<td class=\"short-state\">(.*?)</td>";
		public static string Text170() => "取引停止";
		/// <summary>
		/// Captures five hidden values into groups v1–v5, the names returned by Text152–Text156;
		/// the fields must appear in this order.
		/// </summary>
		public static string Text171() => "name=\"identifier\" value=\"(?<v1>[^\"]*)\".*?name=\"j_long\" value=\"(?<v2>[^\"]*)\".*?name=\"j_short\" value=\"(?<v3>[^\"]*)\".*?name=\"in_j_long\" value=\"(?<v4>[^\"]*)\".*?name=\"in_j_short\" value=\"(?<v5>[^\"]*)\"";
		public static string Text172() => "name=\"genbutsu_sell_endDay\" value=\"(?<endDay>[^\"]*)\".*?name=\"genbutsu_sell_limit_price\" value=\"(?<limitPrice>[^\"]*)\".*?name=\"genbutsu_sell_qty\" value=\"(?<sellQty>[^\"]*)\"";
		public static string Text173() => "endDay";
		public static string Text174() => "limitPrice";
		public static string Text175() => "sellQty";
		/// <summary>
		/// Six of the seven group names are Text177–Text182, and the marginFlg group shares
		/// Text163's name.
		/// </summary>
		public static string Text176() => "name=\"groupId\" value=\"(?<groupId>[^\"]*)\".*?name=\"accountType_credit_old_sp\" value=\"(?<accountType>[^\"]*)\".*?name=\"marginDispType\" value=\"(?<dispType>[^\"]*)\".*?name=\"marginBuySell\" value=\"(?<buySell>[^\"]*)\".*?name=\"hidden_marginSellFlg\" value=\"(?<marginFlg>[^\"]*)\".*?name=\"hidden_findusi_sell_flg\" value=\"(?<findusiFlg>[^\"]*)\".*?name=\"hidden_miitatuFlg\" value=\"(?<miitatuFlg>[^\"]*)\"";
		public static string Text177() => "groupId";
		public static string Text178() => "accountType";
		public static string Text179() => "dispType";
		public static string Text180() => "buySell";
		public static string Text181() => "findusiFlg";
		public static string Text182() => "miitatuFlg";
		public static string Text183() => "order";
		public static string Text184() => "margin_sell";
		public static string Text185() => "0";
		public static string Text186() => "1";
		public static string Text187() => "N";
		public static string Text188() => "period";
		public static string Text189() => "6m";
		public static string Text191() => "system";
		public static string Text192() => "skip";
		public static string Text193() => "new";
		public static string Text194() => "注文を受け付けました";
		public static string Text195() => "取引パスワードが正しくありません";
		public static string Text196() => "売建可能数量を超えています";
		public static string Text197() => "取引停止中のため注文できません";
		public static string Text198() => "注文できない銘柄です";

		// 設定ファイルの入出力
		public static string Text216() => "設定ファイル";
		/// <summary>
		/// File dialog filter: description|pattern pairs joined by "|", here .txt files and all
		/// files.
		/// </summary>
		public static string Text248() => "設定ファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*";
		public static string Text249() => "設定をインポートしました";
		public static string Text256() => "設定をエクスポートしました";

		// 変更通知するプロパティ名
		public static string Text234() => "CheckSbiAll";
		public static string Text235() => "CheckRakutenAll";
		public static string Text236() => "CheckGmoAll";
		public static string Text237() => "LeftSeconds";

		public static string Text238() => AppSettings.Instance.SbiUrl + "/restriction";

		// ログと出力ファイル
		public static string Text240() => "ログイン失敗 {0}: {1}";
		public static string Text241() => "{0}_{1}_{2}.csv";
		public static string Text242() => "yyyyMMdd";
		public static string Text243() => "{0},{1}\r\n";
		public static string Text244() => "yyyy/MM/dd HH:mm:ss";
		/// <summary>
		/// Text247's HHmmssfff includes milliseconds, e.g. 09:05:07.123 gives "090507123", so two
		/// files written in the same second still get different names.
		/// </summary>
		public static string Text245() => "{0}_{1}_{2}_{3}.html";
		public static string Text246() => "yyyyMMdd";
		public static string Text247() => "HHmmssfff";
		public static string Text250() => "チェック間隔を変更しました";
		public static string Text257() => "空売り確認失敗 {0} 銘柄:{1} {2}";
		public static string Text258() => "注文失敗 {0} 銘柄:{1} {2}";

		// 注文結果パターン: "(" + 結果 + ")" を "|" でつなぐ
		public static string Text254() => "(";
		public static string Text255() => ")";
		#endregion

		#region GMO
		// GMOクリック証券 空売り規制銘柄ページURL
		public static string Text239() => AppSettings.Instance.GmoUrl + "/sec/info/restriction";
		// GMOクリック証券 ログインURL
		public static string Text260() => AppSettings.Instance.GmoUrl + "/auth/login";
		// GMOクリック証券 ログインPOSTパラメータ書式 ({0} ログインID, {1} パスワード)
		public static string Text261() => "j_username={0}&j_password={1}";
		// GMOクリック証券 ログイン成功判定用正規表現
		public static string Text262() => @"<a href=""[^""]*/auth/logout"">ログアウト</a>";
		// GMOクリック証券 エラーメッセージ判定用正規表現
		public static string Text263() => @"<p class=""error"">[^<]*</p>";
		// GMOクリック証券 銘柄注文ページURL書式 ({0} 銘柄コード)
		public static string Text264() => AppSettings.Instance.GmoUrl + "/sec/stock/order?code={0}";
		// GMOクリック証券 売買停止判定用正規表現
		public static string Text265() => @"<span class=""stop"">売買停止</span>";
		// GMOクリック証券 売建可能数量取得用正規表現
		public static string Text266() => @"<span id=""shortQty"">([\d,]+)</span>";
		// GMOクリック証券 注文フォーム取得用正規表現
		public static string Text267() => @"<form id=""orderForm""[^>]*>(.*?)</form>";
		// GMOクリック証券 注文フォームのhidden項目取得用正規表現
		public static string Text268() => @"<input type=""hidden"" name=""([^""]+)"" value=""([^""]*)""";
		// GMOクリック証券 売注文URL
		public static string Text269() => AppSettings.Instance.GmoUrl + "/sec/stock/order/execute";
		// GMOクリック証券 売注文POSTのhidden項目書式 ({0} 名前, {1} 値)
		public static string Text270() => "{0}={1}&";
		// GMOクリック証券 売注文POSTパラメータ書式 ({0} hidden項目, {1} 数量, {2} 取引パスワード)
		public static string Text271() => "{0}quantity={1}&tradePassword={2}";
		// GMOクリック証券 注文受付判定用正規表現
		public static string Text272() => "ご注文を受け付けました";
		// GMOクリック証券 レスポンスの文字コード
		public static string Text273() => "UTF-8";
		#endregion

		#region 画面
		// MainWindowVM の NotifyPropertyChanged 名 (インポート後に Model を読み直させる)
		public static string Text300() => "Model";

		// 株価サイト: 銘柄ページURL書式 ({0} 銘柄コード)、文字コード、銘柄名と株価のパターン (グループ1)
		public static string Text301() => AppSettings.Instance.QuoteUrl + "/stocks/detail/?code={0}";
		public static string Text302() => "utf-8";
		/// <summary>
		/// Group 1 is the text of the h1 in the symbol header cell; AddWindow trims and
		/// HTML-decodes it.
		/// </summary>
		public static string Text303() => "<th class=\"symbol\"><h1>([^<]+)</h1></th>";
		/// <summary>
		/// Group 1 keeps commas and a decimal point, e.g. "1,234.5", and AddWindow stores it
		/// unchanged as text.
		/// </summary>
		public static string Text304() => "<td class=\"stoksPrice\">([0-9,.]+)</td>";

		// ライセンスサーバ: URL、POST書式 ({0} ハードウェアハッシュ, {1} ライセンスキー)、文字コード、
		// 受理の応答パターン (グループ1 種別, グループ2 利用期限) とその日付書式
		public static string Text305() => AppSettings.Instance.LicenseUrl + "/activate";
		/// <summary>
		/// LicenseWindow URL-encodes both values; an empty hash from a failed hardware lookup is
		/// still sent as "hash=".
		/// </summary>
		public static string Text306() => "hash={0}&key={1}";
		public static string Text307() => "utf-8";
		/// <summary>
		/// Anchored at the reply's start: "OK", a space, a decimal type, a space and a yyyy-MM-dd
		/// date; text after the date is ignored, and any other start counts as refusal.
		/// </summary>
		public static string Text308() => "^OK ([0-9]+) ([0-9]{4}-[0-9]{2}-[0-9]{2})";
		public static string Text309() => "yyyy-MM-dd";
		public static string Text310() => "ライセンスを確認できませんでした。";
		public static string Text311() => "ハードウェア情報を取得できませんでした ({0})";

		// ログ: NLog のターゲット名とファイル名 (1日1ファイル)、DebugWindow が読む当日のファイル名 (同じ名前になる書式)
		public static string Text312() => "logfile";
		/// <summary>
		/// ${shortdate} is the NLog layout renderer for the current date as yyyy-MM-dd, the same
		/// pattern Text314 formats.
		/// </summary>
		public static string Text313() => "${shortdate}.log";
		public static string Text314() => "{0:yyyy-MM-dd}.log";

		// SettingWindowVM の NotifyPropertyChanged 名
		public static string Text315() => "LoginId";
		public static string Text316() => "LoginPassword";
		public static string Text317() => "TreatPassword";

		// 設定画面のライセンス状態 ({0} 種別, {1} 利用期限)
		public static string Text318() => "未購入";
		/// <summary>
		/// Text319 formats the limit with {1:yyyy/MM/dd HH:mm}; SettingWindowVM uses Text320
		/// instead when the limit is the default DateTime.
		/// </summary>
		public static string Text319() => "購入済み (種別 {0}、利用期限 {1:yyyy/MM/dd HH:mm})";
		public static string Text320() => "購入済み (種別 {0}、利用期限なし)";
		#endregion
	}
}
