namespace Transfer
{
    /// <summary>
    /// ダウンロードのオプションを決定する機能を提要する、すべてのメソッドのオプションクラスを表します。
    /// </summary>
    abstract class TransferBase
    {
        /// <summary>
        /// 接続先のホスト。
        /// </summary>
        protected string host;

        /// <summary>
        /// 接続先のポート。
        /// </summary>
        protected int port;

        /// <summary>
        /// 接続先のホスト。
        /// </summary>
        public string Host { get { return host; } }

        /// <summary>
        /// 接続先のポート。
        /// </summary>
        public int Port { get { return port; } }

        /// <summary>
        /// プロキシを経由する場合は true。
        /// </summary>
        public abstract bool IsProxy { get; }

        /// <summary>
        /// 失敗設定。
        /// </summary>
        public abstract void AddFailure();

        /// <summary>
        /// 後処理を行います。
        /// </summary>
        public abstract void Cleanup();
    }
}
