namespace ShortPositionRestorationChecker {
    /// <summary>
    /// コマンドイベントハンドラデリゲート
    /// </summary>
    public delegate void CommandEventHandler( object sender , CommandEventArgs args );
}
