using System;
using System.Collections.ObjectModel;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 設定ファイルに保存するモデルです。
	/// </summary>
	public class MainWindowM
	{
		/// <summary>
		/// 最終起動日時
		/// </summary>
		public DateTime LastBootDateTime { get; set; }

		/// <summary>
		/// ライセンス種別 (0 未購入)
		/// </summary>
		public int AppType { get; set; }

		/// <summary>
		/// 利用期限
		/// </summary>
		public DateTime LimitDateTime { get; set; }

		/// <summary>
		/// チェック間隔 (秒)
		/// </summary>
		public int TimerInterval { get; set; } = 100;

		/// <summary>
		/// 起動時に株価を更新するか
		/// </summary>
		public bool CheckNewStockPrice { get; set; }

		/// <summary>
		/// 監視する銘柄
		/// </summary>
		public ObservableCollection<StockInfo> ItemInfos { get; set; } = new ObservableCollection<StockInfo>();

		public string SbiLoginId { get; set; }
		public string SbiLoginPassword { get; set; }
		public string SbiTreatPassword { get; set; }

		public string RakutenLoginId { get; set; }
		public string RakutenLoginPassword { get; set; }
		public string RakutenTreatPassword { get; set; }

		public string GmoLoginId { get; set; }
		public string GmoLoginPassword { get; set; }
		public string GmoTreatPassword { get; set; }

		/// <summary>
		/// 通知音ファイルパス
		/// </summary>
		public string SoundFilePath { get; set; }
	}
}
