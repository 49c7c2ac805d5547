using System.Collections.Generic;
using Extraction;
using Model;
using Models;
using Urls;

namespace SearchAnalyzers
{
    /// <summary>
    /// ページを解析して接続先を得るアナライザです。
    /// </summary>
    interface IAnalyzer
    {
        /// <summary>
        /// 設定に応じて次に使用するアナライザを選択します。
        /// </summary>
        IAnalyzer SelectAnalyzer(NodeSettings settings);

        /// <summary>
        /// ページを解析し、接続先と画像名を得ます。
        /// </summary>
        void Analyze(HtmlTokenizer content, ref List<UrlEntry> rList, ref string imgTitle, UrlInfo analyzeUrl, UrlInfo refUrl, string prefix, NodeSettings procOpt);
    }

    /// <summary>
    /// 接続が保持するアナライザの基底クラスです。
    /// </summary>
    abstract class SearchAnalyzer : IAnalyzer
    {
        public abstract IAnalyzer SelectAnalyzer(NodeSettings settings);

        public abstract void Analyze(HtmlTokenizer content, ref List<UrlEntry> rList, ref string imgTitle, UrlInfo analyzeUrl, UrlInfo refUrl, string prefix, NodeSettings procOpt);

        /// <summary>
        /// 子ページに使用するアナライザを返します。
        /// </summary>
        public SearchAnalyzer Derive(NodeSettings settings)
        {
            return (SearchAnalyzer)SelectAnalyzer(settings);
        }
    }
}
