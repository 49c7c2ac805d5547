/*
 * The generic link extractor that the other analyzers call first. Analyze tokenizes the content
 * and walks the tokens in order. The first text token after a title tag becomes the page title,
 * and a base tag may replace the URI that later links are resolved against. Every tag is matched
 * against the configured LinkRule list, and the URLs a rule extracts are stripped of fragments,
 * resolved, filtered, and added to rList when their scheme is http. SelectAnalyzer always returns
 * this same instance.
 */
using System;
using System.Collections.Generic;
using Extraction;
using Models;
using Urls;
using Filtering2;
using Model;

namespace SearchAnalyzers
{
    /// <summary>
    /// 他のアナライザから最初に呼び出される基本のアナライザです。
    /// </summary>
    class NullAnalyzer : SearchAnalyzer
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
        public override IAnalyzer SelectAnalyzer(NodeSettings settings)
        {
            return this;
        }

        /// <summary>
        /// 規則に合うタグから接続先を、title 要素から画像名を得ます。
        /// </summary>
        public override void Analyze(HtmlTokenizer content, ref List<UrlEntry> rList, ref string imgTitle, UrlInfo analyzeUrl, UrlInfo refUrl, string prefix, NodeSettings procOpt)
        {
            // Tokenizing here fills the token lists that the other analyzers read after calling
            // this method.
            content.Tokenize();
            UrlInfo baseUrl = analyzeUrl;
            // title stays null unless a title tag is followed by a text token.
            string title = null;
            bool inTitle = false;
            foreach (Token token in content.Tokens)
            {
                if (token.Kind == Token.TokenKind.Text)
                {
                    // Only the first such text is kept, with HTML entities decoded and surrounding
                    // whitespace trimmed. Example: " &lt;A&gt; " becomes "<A>".
                    if (inTitle && title == null) title = System.Net.WebUtility.HtmlDecode(token.GetText()).Trim();
                    continue;
                }
                if (token.Kind != Token.TokenKind.Tag) continue;
                MarkupTag tag = (MarkupTag)token;
                // Every tag resets the flag, so only text that directly follows a title tag
                // counts.
                inTitle = tag.TagName == "title";
                // The new base applies only from this point on, so links before the base tag stay
                // resolved against analyzeUrl. An href that cannot be parsed leaves the previous
                // base in place.
                if (tag.TagName == "base" && procOpt.BaseTagAnalysis && tag.GetAttribute("href") != null)
                {
                    try { baseUrl = new UrlInfo(analyzeUrl, tag.GetAttribute("href").Replace("&amp;", "&")); }
                    catch (UriFormatException) { }
                    continue;
                }
                // A tag may match several rules. Each matching rule extracts its own URLs and
                // builds its entries with that rule.
                foreach (LinkRule rule in Core.AppDefaults.Rules)
                {
                    if (rule.TagName != tag.TagName) continue;
                    foreach (string link in rule.ExtractUrls(tag))
                    {
                        // ページアンカーを除去する
                        int anc = link.IndexOf('#');
                        try
                        {
                            // The link is resolved against baseUrl. A malformed link throws
                            // UriFormatException, and only that link is skipped.
                            UrlInfo linkUrl = new UrlInfo(baseUrl, anc == -1 ? link : link.Substring(0, anc));
                            if (procOpt.IsExcluded(linkUrl) || procOpt.IsVisited(linkUrl, prefix)) continue;
                            UrlEntry entry = new UrlEntry(linkUrl, rule, refUrl);
                            if (entry.Url.Scheme == Uri.UriSchemeHttp) rList.Add(entry);
                        }
                        catch (UriFormatException)
                        {
                        }
                    }
                }
            }
            // imgTitle keeps its incoming value when the page has no title text.
            if (title != null) imgTitle = title;
        }
    }
}
