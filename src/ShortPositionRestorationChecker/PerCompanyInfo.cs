/*
 * Holds one stock's state at one broker: whether it is monitored, whether shorting was found
 * possible, and the last info text. Each setter raises a notification on every assignment, even an
 * unchanged value, so bound views refresh; Monitoring starts true.
 */
namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 銘柄の証券会社ごとの情報です。
	/// </summary>
	public class PerCompanyInfo : NotifyPropertyChangedBase
	{
		private bool monitoring = true;
		private bool detected;
		private string availableShortPositionInfo;

		/// <summary>
		/// 監視するか
		/// </summary>
		public bool Monitoring
		{
			get { return monitoring; }
			set { monitoring = value; NotifyPropertyChanged(nameof(Monitoring)); }
		}

		/// <summary>
		/// 売建可能を検出したか
		/// </summary>
		public bool Detected
		{
			get { return detected; }
			set { detected = value; NotifyPropertyChanged(nameof(Detected)); }
		}

		/// <summary>
		/// 売建可能数などの情報
		/// </summary>
		public string AvailableShortPositionInfo
		{
			get { return availableShortPositionInfo; }
			set { availableShortPositionInfo = value; NotifyPropertyChanged(nameof(AvailableShortPositionInfo)); }
		}
	}
}
