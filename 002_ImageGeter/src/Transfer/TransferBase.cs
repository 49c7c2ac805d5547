namespace Transfer
{
    /// <summary>
    /// ダウンロードのオプションを決定する機能を提要する、すべてのメソッドのオプションクラスを表します。
    /// </summary>
    abstract class TransferBase
    {
        /// <summary>
        /// データ保存場所パスの前半部分。
        /// </summary>
        protected string label;

        /// <summary>
        /// 取得失敗回数。
        /// </summary>
        protected int priority;

        /// <summary>
        /// 接続先のホスト。
        /// </summary>
        public string Host { get { return label; } }

        /// <summary>
        /// 接続先のポート。
        /// </summary>
        public int Port { get { return priority; } }

        /// <summary>
        /// 接続の準備ができている場合は true。
        /// </summary>
        public abstract bool IsReady { get; }

        /// <summary>
        /// 失敗設定。
        /// </summary>
        public abstract void Complete();

        /// <summary>
        /// 後処理を行います。
        /// </summary>
        public abstract void Cleanup();
    }
}
