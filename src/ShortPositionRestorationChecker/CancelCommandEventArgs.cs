using System.ComponentModel;

namespace ShortPositionRestorationChecker {
    /// <summary>
    /// 取消コマンドイベント引数
    /// </summary>
    public class CancelCommandEventArgs : CancelEventArgs {
    }
}
