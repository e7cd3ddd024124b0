/*
 * Shows this PC's hardware hash, sends it with the entered key to the license server, and on an
 * accepted reply exposes AppType and LimitDateTime and closes with DialogResult true. A refused or
 * unreadable reply shows a message and keeps the dialog open for another try.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// LicenseWindow.xaml の相互作用ロジック (ライセンスサーバにキーを確認してもらう)
	/// </summary>
	public partial class LicenseWindow : Window
	{
		/// <summary>
		/// このPCのハードウェアハッシュ (取得に失敗したら空)
		/// </summary>
		private readonly string hash;

		/// <summary>
		/// ライセンス種別 (サーバが受理したときだけ設定)
		/// </summary>
		public int AppType { get; private set; }

		/// <summary>
		/// 利用期限 (サーバが受理したときだけ設定)
		/// </summary>
		public DateTime LimitDateTime { get; private set; }

		public LicenseWindow()
		{
			InitializeComponent();

			// On a nonzero result the box shows the error code instead of a hash, and hash stays
			// as GetHardwareHash left it.
			int result = MiscFunc.GetHardwareHash(out hash);
			HashTextBox.Text = result == 0 ? hash : string.Format(LocalStrings.Text311(), result);
		}

		/// <summary>
		/// OK: ハッシュとキーをライセンスサーバに送り、受理の応答なら種別と期限を受け取って閉じる
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			CookieContainer cookieContainer = new CookieContainer();
			string postData = string.Format(LocalStrings.Text306(), WebUtility.UrlEncode(hash), WebUtility.UrlEncode(KeyTextBox.Text.Trim()));
			string answer = HttpUtility.PostHtml(LocalStrings.Text305(), null, ref cookieContainer, postData, LocalStrings.Text307());

			Match match = Regex.Match(answer, LocalStrings.Text308());
			int appType;
			DateTime limitDateTime;
			// All three checks must pass; an "OK" reply with an unparsable type or date counts as
			// refusal.
			if (match.Success
				&& int.TryParse(match.Groups[1].Value, out appType)
				&& DateTime.TryParseExact(match.Groups[2].Value, LocalStrings.Text309(), CultureInfo.InvariantCulture, DateTimeStyles.None, out limitDateTime))
			{
				// 受理: MainWindowVM が Model に入れて保存する
				AppType = appType;
				LimitDateTime = limitDateTime;
				// Setting DialogResult closes the window; the return skips the refusal message.
				DialogResult = true;
				return;
			}

			// 拒否・通信失敗: 開いたまま
			MessageBox.Show(this, LocalStrings.Text310());
		}
	}
}
