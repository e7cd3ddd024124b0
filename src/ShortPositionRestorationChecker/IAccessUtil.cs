namespace ShortPositionRestorationChecker{
    /// <summary>
    /// Access系便利クラスIF
    /// </summary>
    public interface IAccessUtil{
        /// <summary>
        /// Htmlデータを取得する
        /// </summary>
        string Html {
            // Read-only by contract, so callers cannot set it. The interface fixes nothing about
            // when it is filled, so callers should not expect content before a method such as
            // Login has run.
            get;
        }

        /// <summary>
        /// 文字コードを取得する
        /// </summary>
        string CharCode {
            // Read-only as well. Unlike the methods below, it has no -1 failure value, so callers
            // get no signal from it that a call failed.
            get;
        }

        /// <summary>
        /// 指定したログインID,ログインパスワードを使用してログインする
        /// </summary>
        /// <param name="loginId">ログインID</param>
        /// <param name="loginPassword">ログインパスワード</param>
        /// <returns>成功した場合は0以上の取引パラメータ、失敗した場合は-1</returns>
        int Login( string loginId , string loginPassword );

        /// <summary>
        /// 指定した銘柄コードの売建可能数を取得する
        /// </summary>
        /// <param name="stockCode">銘柄コード</param>
        /// <param name="info">取り消し理由等を格納する文字列</param>
        /// <returns>成功した場合は売建可能数、失敗した場合は-1</returns>
        int CheckAvailableShortPosition( int stockCode, out string info );

        /// <summary>
        /// 指定した銘柄コード株数で売建限月注文の発注を行う
        /// </summary>
        /// <param name="stockCode">銘柄コード</param>
        /// <param name="sellQuantity">売建株数</param>
        /// <param name="tryOrderMax">trueの場合は指定した売建株数で発注を試行しエラーが返却された場合は、再度売建可能数での発注を行う。falseの場合は指定した株数で発注を行う</param>
        /// <param name="treatPassword">取引パスワード</param>
        /// <returns>成功した場合は0以上の取消可能な発注ID、失敗した場合は-1</returns>
        int OrderSaleSelling( int stockCode, int sellQuantity, bool tryOrderMax, string treatPassword );
    }
}
