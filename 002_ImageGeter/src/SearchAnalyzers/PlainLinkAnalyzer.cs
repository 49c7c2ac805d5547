/*
 * Adds URLs that appear as plain text to the links already found in tags. Analyze runs
 * NullAnalyzer first, which tokenizes the content and fills rList from tags. It then asks every
 * text token for URLs through FindUrls, strips fragments, and resolves each URL against the page
 * URI. URLs that pass the node settings' filters are added to rList when their scheme is http.
 * SelectAnalyzer returns this instance.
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
    /// A singleton analyzer whose instance is kept in the nested SingletonHolder.
    /// </summary>
    class PlainLinkAnalyzer : SearchAnalyzer
    {
        /// <summary>
        /// シングルトンであることを保証するためのコンストラクタ。
        /// </summary>
        private PlainLinkAnalyzer()
        {
        }

        /// <summary>
        /// シングルトンであることを保証するためのクラス。
        /// </summary>
        class SingletonHolder
        {
            public SingletonHolder() { }
            /// <summary>
            /// このクラスのオブジェクト。
            /// </summary>
            public static readonly PlainLinkAnalyzer Instance = new PlainLinkAnalyzer();
        }

        /// <summary>
        /// シングルトンのインスタンスを取得します。
        /// </summary>
        public static PlainLinkAnalyzer Instance { get { return SingletonHolder.Instance; } }

        /// <summary>
        /// 次に使用するアナライザを選択します。
        /// </summary>
        /// <param name="settings">ノードの設定。</param>
        /// <returns>このインスタンス。</returns>
        public override IAnalyzer SelectAnalyzer(NodeSettings settings)
        {
            return this;
        }

        /// <summary>
        /// ページを解析し、接続に使うデータとファイル名に使うデータの MIME を抽出します。
        /// </summary>
        /// <param name="content">解析する対象のデータ。</param>
        /// <param name="rList">生成される接続に使うデータ。</param>
        /// <param name="imgTitle">生成されるファイル名に使うデータの MIME 。</param>
        /// <param name="analyzeUrl">解析するデータの元である URI。</param>
        /// <param name="refUrl">参照元の URI。</param>
        /// <param name="prefix">訪問済み URI の接頭詞。</param>
        /// <param name="procOpt">データの処理を設定するオプション。</param>
        public override void Analyze(HtmlTokenizer content, ref List<UrlEntry> rList, ref string imgTitle, UrlInfo analyzeUrl, UrlInfo refUrl, string prefix, NodeSettings procOpt)
        {
            // Must come first, because TextTokens stays empty until NullAnalyzer has run Tokenize.
            NullAnalyzer.Instance.Analyze(content, ref rList, ref imgTitle, analyzeUrl, refUrl, prefix, procOpt);

            foreach (TextToken v in content.TextTokens)
            {
                // 改行等が含まれている可能性のある部分を後処理する
                foreach (string line in v.FindUrls())
                {
                    // A null from FindUrls stops the remaining URLs of this token only, through
                    // break, not the other tokens.
                    string url = line;

                    // URI がページアンカーである場合は除去する
                    if (url == null) break;
                    int anc = url.IndexOf('#');
                    if (anc != -1) url = url.Substring(0, anc);

                    try
                    {
                        // Text URLs are resolved against the analysed page, not against any base
                        // tag.
                        UrlInfo linkUrl = new UrlInfo(analyzeUrl, url);
                        if (procOpt.IsExcluded(linkUrl)) continue;
                        if (procOpt.IsVisited(linkUrl, prefix)) continue;
                        // Entries from text use the first configured rule, since they did not come
                        // from a tag.
                        UrlEntry entry = new UrlEntry(linkUrl, Core.AppDefaults.Rules[0], refUrl);
                        if (entry.Url.Scheme == Uri.UriSchemeHttp) rList.Add(entry);
                    }
                    catch (UriFormatException)
                    {
                        // Each caught exception skips only the current URL.
                        continue;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        continue;
                    }
                    catch (NullReferenceException)
                    {
                        continue;
                    }
                }
            }
        }
    }
}
