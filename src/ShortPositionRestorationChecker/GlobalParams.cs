namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 共通パラメータクラスです。
	/// </summary>
	public static class GlobalParams
	{
		/// <summary>
		/// 証券会社名 (IAccessUtil の配列と同じ順: 0 SBI, 1 楽天, 2 GMO)
		/// </summary>
		public static readonly string[] Companies = new string[] { "SBI", "Rakuten", "GMO" };
	}
}
