/*
 * Dialog that reads a stock code, fetches the stock's name and price from the quote site through
 * GetStockPriceAndStockName, and leaves StockCode, StockName and StockPrice for the caller to read
 * after ShowDialog. OK always closes with DialogResult true, so the caller tells failure from the
 * values: a code of 0 or a null name and price.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// AddWindow.xaml の相互作用ロジック (銘柄コードを入力して銘柄を追加)
	/// </summary>
	public partial class AddWindow : Window
	{
		/// <summary>
		/// 銘柄コード (入力が数字でなければ 0)
		/// </summary>
		public int StockCode { get; set; }

		/// <summary>
		/// 銘柄名 (株価サイトから取得、取れなければ null)
		/// </summary>
		public string StockName { get; set; }

		/// <summary>
		/// 株価 (株価サイトから取得、取れなければ null)
		/// </summary>
		public string StockPrice { get; set; }

		public AddWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// OK: コードを読み、株価サイトから銘柄名と株価を取って閉じる (範囲と重複は MainWindowVM が確かめる)
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			int stockCode;
			// Surrounding spaces are trimmed first; if parsing fails, StockCode keeps its current
			// value.
			if (int.TryParse(CodeTextBox.Text.Trim(), out stockCode))
			{
				StockCode = stockCode;

				string stockPrice;
				string stockName;
				// The request is synchronous on the UI thread, so the dialog stops responding
				// until it returns.
				if (GetStockPriceAndStockName(stockCode, out stockPrice, out stockName))
				{
					StockPrice = stockPrice;
					StockName = stockName;
				}
			}

			DialogResult = true;
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// 株価サイトの銘柄ページから株価と銘柄名を取得する (両方取れたときだけ true)
		/// </summary>
		public static bool GetStockPriceAndStockName(int stockCode, out string stockPrice, out string stockName)
		{
			stockPrice = null;
			stockName = null;

			// 通信に失敗すると空文字列が返り、どちらのパターンにも合わない
			string html = HttpUtility.GetHtml(string.Format(LocalStrings.Text301(), stockCode), null, LocalStrings.Text302());
			Match nameMatch = Regex.Match(html, LocalStrings.Text303());
			Match priceMatch = Regex.Match(html, LocalStrings.Text304());
			// Both patterns must match; a page with a name but no price yields false with both
			// outputs null.
			if (!nameMatch.Success || !priceMatch.Success)
			{
				return false;
			}

			stockName = WebUtility.HtmlDecode(nameMatch.Groups[1].Value.Trim());
			stockPrice = priceMatch.Groups[1].Value;
			return true;
		}
	}
}
