using Filtering2;
using Model;

namespace SearchAnalyzers
{
    /// <summary>
    /// <see langword="class"/> <see cref="AnalyzerFactory"/> は設定に対応した <see cref="IAnalyzer"/> 解析メソッドを取得する機能を提要します。
    /// </summary>
    static class AnalyzerFactory
    {
        /// <summary>
        /// 指定した設定に対応するアナライザを返します。
        /// </summary>
        /// <param name="proc">使用するアナライザを決める設定。</param>
        /// <returns><paramref name="proc"/> に対応した <see cref="IAnalyzer"/> オブジェクト。</returns>
        public static SearchAnalyzer GetAnalyzer(NodeSettings proc)
        {
            if (proc.GoogleAnalyzerEnabled)
            {
                return GoogleSearchAnalyzer.Instance;
            }
            if (proc.YahooAnalyzerEnabled)
            {
                return YahooImageAnalyzer.Instance;
            }
            if (proc.SearchForUrlInText)
            {
                return PlainLinkAnalyzer.Instance;
            }
            else return NullAnalyzer.Instance;
        }
    }
}
