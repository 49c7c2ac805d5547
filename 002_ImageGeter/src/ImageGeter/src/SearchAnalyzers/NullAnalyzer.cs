using Extraction;
using Filtering2;

namespace SearchAnalyzers
{
    /// <summary>
    /// 他のアナライザから最初に呼び出される基本のアナライザです。
    /// </summary>
    class NullAnalyzer : IAnalyzer
    {
        /// <summary>
        /// シングルトンであることを保証するためのクラス。
        /// </summary>
        class SingletonHolder
        {
            public SingletonHolder() { }
            /// <summary>
            /// このクラスのオブジェクト。
            /// </summary>
            public static readonly NullAnalyzer Instance = new NullAnalyzer();
        }

        /// <summary>
        /// シングルトンのインスタンスを取得します。
        /// </summary>
        public static NullAnalyzer Instance { get { return SingletonHolder.Instance; } }

        /// <summary>
        /// <see cref="NullAnalyzer"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private NullAnalyzer()
        {
        }

        /// <summary>
        /// 次に使用するアナライザを選択します。
        /// </summary>
        /// <param name="settings">ノードの設定。</param>
        /// <returns>このインスタンス。</returns>
        public IAnalyzer SelectAnalyzer(NodeSettings settings)
        {
            return this;
        }
    }
}
