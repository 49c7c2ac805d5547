/*
 * Extracts result links from Google search result pages. Analyze first runs NullAnalyzer's generic
 * tag-based extraction, which tokenizes the content and may set imgTitle. Then, only for page URIs
 * that start with the Google search prefix, it scans the raw HTML for redirect links of the form
 * /url?q=...&amp;sa=. Each target has its fragment removed, is resolved against the page URI, is
 * filtered by the node settings, and is added to rList only when its scheme is http.
 */
using System;
using System.Collections.Generic;
using Models;
using Extraction;
using Urls;
using Filtering2;
using Model;

namespace SearchAnalyzers
{
    /// <summary>
    /// Google の検索結果ページを解析するための機能を提要します。
    /// </summary>
    class GoogleSearchAnalyzer : SearchAnalyzer
    {
        /// <summary>
        /// シングルトンであることを保証するためのコンストラクタ。
        /// </summary>
        private GoogleSearchAnalyzer()
        {
        }

        /// <summary>
        /// シングルトンであることを保証するためのクラス。
        /// </summary>
        class SingletonHolder
        {
            /// <summary>
            /// The single instance lives in this nested class's static readonly field.
            /// </summary>
            public SingletonHolder() { }
            /// <summary>
            /// このクラスのオブジェクト。
            /// </summary>
            public static readonly GoogleSearchAnalyzer Instance = new GoogleSearchAnalyzer();
        }

        /// <summary>
        /// シングルトンのインスタンスを取得します。
        /// </summary>
        public static GoogleSearchAnalyzer Instance { get { return SingletonHolder.Instance; } }

        /// <summary>
        /// 設定に応じて次に使用するアナライザを選択します。
        /// </summary>
        /// <param name="settings">ノードの設定。</param>
        /// <returns>選択した <see cref="IAnalyzer"/>。</returns>
        public override IAnalyzer SelectAnalyzer(NodeSettings settings)
        {
            // Never returns this analyzer itself. It returns PlainLinkAnalyzer when searching text
            // for URLs is enabled, and NullAnalyzer otherwise.
            if (settings.SearchForUrlInText) return PlainLinkAnalyzer.Instance;
            return NullAnalyzer.Instance;
        }

        /// <summary>
        /// コンテンツを解析します。
        /// </summary>
        /// <param name="content">解析するデータ。</param>
        /// <param name="rList">解析して得た接続先を追加する先。</param>
        /// <param name="imgTitle">解析して得た画像名を設定する先。</param>
        /// <param name="analyzeUrl">解析対象ページの URI。</param>
        /// <param name="refUrl">参照元の URI。</param>
        /// <param name="prefix">訪問済み URI の接頭詞。</param>
        /// <param name="procOpt">データの処理を設定するオプション。</param>
        public override void Analyze(HtmlTokenizer content, ref List<UrlEntry> rList, ref string imgTitle, UrlInfo analyzeUrl, UrlInfo refUrl, string prefix, NodeSettings procOpt)
        {
            // Runs first so that rList already holds the ordinary links and the content is
            // tokenized. It runs even for pages that are not Google searches.
            NullAnalyzer.Instance.Analyze(content, ref rList, ref imgTitle, analyzeUrl, refUrl, prefix, procOpt);

            // URI が http://www.google.co.jp/search? の形かどうかチェックする
            if (!analyzeUrl.AbsoluteUri.StartsWith("http://www.google.co.jp/search?")) return;
            System.Console.WriteLine("googleAnalyzer");

            // ページのデータを解析
            string html = content.Source;
            System.Text.RegularExpressions.Match match = _resultLinkPattern.Match(html);
            List<string> urls = new List<string>();
            while (match.Success)
            {
                urls.Add(match.Groups["url1"].Value);
                match = match.NextMatch();
            }

            string url;
            int anc;
            foreach (string u in urls)
            {
                url = u;
                anc = url.IndexOf('#');
                if (anc != -1) url = url.Substring(0, anc);
                // Any of the three caught exceptions skips only this candidate.
                try
                {
                    // The target is resolved relative to the analysed page. The captured text is
                    // used as it stands, without URL decoding.
                    UrlInfo linkUrl = new UrlInfo(analyzeUrl, url);
                    if (procOpt.IsExcluded(linkUrl)) continue;
                    if (procOpt.IsVisited(linkUrl, prefix)) continue;
                    // Every entry from this pass uses the first configured rule.
                    UrlEntry entry = new UrlEntry(linkUrl, Core.AppDefaults.Rules[0], refUrl);
                    // Links with other schemes, including https, are dropped.
                    if (entry.Url.Scheme == Uri.UriSchemeHttp) rList.Add(entry);
                }
                catch (UriFormatException)
                {
                }
                catch (IndexOutOfRangeException)
                {
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        /// <summary>
        /// The pattern matches "&amp;amp;" because it runs over raw HTML, where the parameter
        /// separator appears entity-encoded.
        /// </summary>
        static System.Text.RegularExpressions.Regex _resultLinkPattern = new System.Text.RegularExpressions.Regex("/url\\?q=(?<url1>[^&]+)&amp;sa=");
    }
}
