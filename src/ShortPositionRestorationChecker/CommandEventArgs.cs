using System;

namespace ShortPositionRestorationChecker {
    /// <summary>
    /// コマンドイベント引数
    /// </summary>
    public class CommandEventArgs : EventArgs {
    }
}
