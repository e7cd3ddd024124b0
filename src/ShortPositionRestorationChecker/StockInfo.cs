/*
 * Holds one monitored stock's settings and state for binding and XML saving. Each property with a
 * backing field stores the new value and then calls NotifyPropertyChanged with its own name. The
 * three per-broker PerCompanyInfo properties are plain auto-properties that start as new instances
 * and raise no change notification. XmlSerializer writes every public read/write property except
 * Processing.
 */
using System.Xml.Serialization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 監視する銘柄の情報です。
	/// </summary>
	public class StockInfo : NotifyPropertyChangedBase
	{
		private int stockCode;
		private string stockName;
		private string stockPrice;
		/// <summary>
		/// Monitoring starts true, so a new StockInfo is monitored. A StockInfo that XmlSerializer
		/// reads from XML with no Monitoring element keeps that true.
		/// </summary>
		private bool monitoring = true;
		/// <summary>
		/// Processing is marked XmlIgnore, so it is never saved, and after loading it stays false
		/// until code sets it.
		/// </summary>
		private bool processing;
		private bool doNewOrder;
		private int sellQuantity;
		private bool tryOrderMax;
		private bool stopMonitoring;
		private bool ordered;

		/// <summary>
		/// 銘柄コード
		/// </summary>
		public int StockCode
		{
			get { return stockCode; }
			// The field is assigned before the notification, so a handler that reads StockCode
			// sees the new value. The setter has no equality check, so assigning the same value
			// still raises a notification, and the other setters follow the same pattern.
			set { stockCode = value; NotifyPropertyChanged(nameof(StockCode)); }
		}

		/// <summary>
		/// 銘柄名
		/// </summary>
		public string StockName
		{
			get { return stockName; }
			set { stockName = value; NotifyPropertyChanged(nameof(StockName)); }
		}

		/// <summary>
		/// 株価
		/// </summary>
		public string StockPrice
		{
			get { return stockPrice; }
			set { stockPrice = value; NotifyPropertyChanged(nameof(StockPrice)); }
		}

		/// <summary>
		/// 監視するか
		/// </summary>
		public bool Monitoring
		{
			get { return monitoring; }
			set { monitoring = value; NotifyPropertyChanged(nameof(Monitoring)); }
		}

		/// <summary>
		/// チェック中か
		/// </summary>
		[XmlIgnore]
		public bool Processing
		{
			get { return processing; }
			set { processing = value; NotifyPropertyChanged(nameof(Processing)); }
		}

		/// <summary>
		/// 売建可能を検出したら新規売り注文するか
		/// </summary>
		public bool DoNewOrder
		{
			get { return doNewOrder; }
			set { doNewOrder = value; NotifyPropertyChanged(nameof(DoNewOrder)); }
		}

		/// <summary>
		/// 売建株数
		/// </summary>
		public int SellQuantity
		{
			get { return sellQuantity; }
			set { sellQuantity = value; NotifyPropertyChanged(nameof(SellQuantity)); }
		}

		/// <summary>
		/// 売建可能数まで減らして発注するか
		/// </summary>
		public bool TryOrderMax
		{
			get { return tryOrderMax; }
			set { tryOrderMax = value; NotifyPropertyChanged(nameof(TryOrderMax)); }
		}

		/// <summary>
		/// 発注したら監視をやめるか
		/// </summary>
		public bool StopMonitoring
		{
			get { return stopMonitoring; }
			set { stopMonitoring = value; NotifyPropertyChanged(nameof(StopMonitoring)); }
		}

		/// <summary>
		/// 発注したか
		/// </summary>
		public bool Ordered
		{
			get { return ordered; }
			set { ordered = value; NotifyPropertyChanged(nameof(Ordered)); }
		}

		/// <summary>
		/// SBI証券の情報
		/// </summary>
		public PerCompanyInfo SbiCompernyInfo { get; set; } = new PerCompanyInfo();

		/// <summary>
		/// 楽天証券の情報
		/// </summary>
		public PerCompanyInfo RakutenCompernyInfo { get; set; } = new PerCompanyInfo();

		/// <summary>
		/// GMO証券の情報
		/// </summary>
		public PerCompanyInfo GmoCompernyInfo { get; set; } = new PerCompanyInfo();
	}
}
