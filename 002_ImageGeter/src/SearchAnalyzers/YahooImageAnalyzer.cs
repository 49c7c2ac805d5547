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
    /// Yahoo! 画像検索の検索結果ページを解析するための機能を提要します。
    /// </summary>
    class YahooImageAnalyzer : SearchAnalyzer
    {
        /// <summary>
        /// <see cref="YahooImageAnalyzer"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private YahooImageAnalyzer()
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
            public static readonly YahooImageAnalyzer Instance = new YahooImageAnalyzer();
        }

        /// <summary>
        /// シングルトンのインスタンスを取得します。
        /// </summary>
        public static YahooImageAnalyzer Instance { get { return SingletonHolder.Instance; } }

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
        /// 文字列に URL が含まれているかどうかを返します。
        /// </summary>
        /// <param name="text">検査する文字列。</param>
        /// <returns>含まれている場合は <see langword="true"/>。</returns>
        static bool ContainsUrl(string text)
        {
            // Used as the predicate for Array.FindAll, so only pieces that contain this marker
            // reach the parsing below.
            return text.Contains(@"**http://");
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
            // Must run first, because ElementTokens stays empty until NullAnalyzer has tokenized
            // the content.
            NullAnalyzer.Instance.Analyze(content, ref rList, ref imgTitle, analyzeUrl, refUrl, prefix, procOpt);

            // URI が http://image.search.yahoo.co.jp/search? の形かどうかチェックする
            if (!analyzeUrl.AbsoluteUri.StartsWith(@"http://image.search.yahoo.co.jp/search?")) return;

            // 要素のタグを取り出す
            List<Token> elements = content.ElementTokens;
            {
                // inResult starts true, so every img tag on the page is examined.
                bool inResult = true;
                for (int i = 0; i < elements.Count; ++i)
                {
                    Token token = elements[i];
                    if (token.Kind == Token.TokenKind.Tag)	// <要素>かどうか
                    {
                        MarkupTag tag = (MarkupTag)token;
                        if (inResult)
                        {
                            if (tag.TagName == @"img")	// <img>かどうか
                            {
                                foreach (HtmlAttribute attribute in tag.Attributes)
                                {
                                    if (attribute.Name == @"rel")	// rel 属性か
                                    {
                                        string[] urls = attribute.Value.Split('|');
                                        foreach (string candidate in Array.FindAll(urls, ContainsUrl))
                                        {
                                            // *の二つ後から?を除く場所を得る
                                            string address = candidate.Substring(candidate.IndexOf(@"**http://") + 2);
                                            address = address.Substring(0, (address + "?").IndexOf('?'));
                                            address = Uri.UnescapeDataString(address);

                                            // Built as an absolute URI, with no page URI as base.
                                            UrlInfo linkUrl = new UrlInfo(address);
                                            if (procOpt.IsExcluded(linkUrl)) continue;
                                            if (procOpt.IsVisited(linkUrl, prefix)) continue;
                                            // As in the other analyzers, the entry uses the first
                                            // configured rule and only http links are kept.
                                            UrlEntry entry = new UrlEntry(linkUrl, Core.AppDefaults.Rules[0], refUrl);
                                            if (entry.Url.Scheme == Uri.UriSchemeHttp) rList.Add(entry);
                                        }
                                    }
                                }
                            }
                        }
                        else if (tag.TagName == @"cite")	// <cite>かどうか
                        {
                            inResult = true;
                        }
                    }
                }
            }
        }
    }
}
