namespace ShortPositionRestorationChecker {
    /// <summary>
    /// 取消コマンド処理デリゲート
    /// </summary>
    public delegate void CancelCommandEventHandler( object sender , CancelCommandEventArgs args );
}
