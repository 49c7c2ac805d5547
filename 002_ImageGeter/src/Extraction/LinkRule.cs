/*
 * Rules that pull URL strings from a parsed markup tag. The base rule reads one attribute, named
 * in lowercase at construction, and returns it with "&amp;" turned into "&", or an empty array
 * when the attribute is missing. ImageRule also returns single-quoted strings found in onclick.
 * MetaRefreshRule returns the url= part of content when http-equiv is refresh. IsEmbedded is only
 * stored here.
 */
using System;
using System.Collections.Generic;

namespace Extraction
{
    /// <summary>
    /// タグから抽出する文字列を操作するクラスです
    /// </summary>
    public class LinkRule
    {
        /// <summary>
        /// 抽出するタグ名
        /// </summary>
        public readonly string TagName;

        /// <summary>
        /// タグが通常のものか
        /// </summary>
        public readonly bool IsEmbedded;

        /// <summary>
        /// 抽出する属性名
        /// </summary>
        private string attributeName;

        /// <summary>
        /// 抽出するための情報を格納
        /// </summary>
        /// <param name="tagName">抽出するタグ名</param>
        /// <param name="attributeName">抽出する属性名</param>
        /// <param name="isEmbedded">タグが通常の挙動か</param>
        public LinkRule(string tagName, string attributeName, bool isEmbedded)
        {
            // Both names are lowercased once, so GetAttribute is always asked for the lowercase
            // attribute name.
            TagName = tagName.ToLower();
            IsEmbedded = isEmbedded;
            this.attributeName = attributeName.ToLower();
        }

        /// <summary>
        /// 抽出した結果を配列で返します
        /// </summary>
        public virtual string[] ExtractUrls(MarkupTag tag)
        {
            string value = tag.GetAttribute(attributeName);
            if (value != null)
            {
                // Only &amp; is unescaped; "a.cgi?x=1&amp;y=2" becomes "a.cgi?x=1&y=2", and other
                // entities stay as written.
                return new string[] { value.Replace("&amp;", "&") };
            }
            return new string[] { };
        }
    }

    /// <summary>
    /// 属性とonclick内で引用符に囲まれた文字列を抽出し　配列で返す
    /// </summary>
    public class ImageRule : LinkRule
    {
        public ImageRule(string tagName, string attributeName, bool isEmbedded)
            : base(tagName, attributeName, isEmbedded)
        {
        }
        public override string[] ExtractUrls(MarkupTag tag)
        {
            // Attribute results come first in the merged array, followed by the onclick strings.
            string[] urls = base.ExtractUrls(tag);

            string onclick = tag.GetAttribute("onclick");
            if (onclick != null)
            {
                string[] quoted = SplitQuotedUrls(onclick);
                string[] merged = new string[urls.Length + quoted.Length];
                urls.CopyTo(merged, 0);
                quoted.CopyTo(merged, urls.Length);
                return merged;
            }
            return urls;
        }

        private string[] SplitQuotedUrls(string script)
        {
            List<string> urls = new List<string>();

            // Splitting on single quotes leaves quoted text at odd indexes: "open('a.jpg', 1)"
            // splits into "open(", "a.jpg" and ", 1)", which yields "a.jpg". Blank pieces and
            // pieces that contain a comma are dropped.
            string[] parts = script.Split(new char[] { '\'' });
            for (int i = 1; i < parts.Length; i += 2)
            {
                if (parts[i].Trim().Length != 0 && parts[i].IndexOf(',') == -1)
                {
                    urls.Add(parts[i]);
                }
            }
            return urls.ToArray();
        }
    }

    /// <summary>
    /// metaタグのrefresh先のURLを抽出する
    /// </summary>
    public class MetaRefreshRule : LinkRule
    {
        public MetaRefreshRule()
            : base("meta", String.Empty, true)
        { }

        public override string[] ExtractUrls(MarkupTag tag)
        {
            string httpEquiv = tag.GetAttribute("http-equiv");
            // http-equiv is matched in any letter case.
            if (httpEquiv != null && httpEquiv.ToLower() == "refresh")
            {
                string content = tag.GetAttribute("content");
                if (content != null)
                {
                    // Split at the first semicolon only, so "5; URL=next.html" gives "5" and "
                    // URL=next.html". The trimmed piece that starts with url=, in any case, yields
                    // "next.html".
                    foreach (string entry in content.Split(new char[] { ';' }, 2))
                    {
                        string part = entry.Trim();
                        if (part.ToLower().StartsWith("url="))
                        {
                            return new string[] { part.Substring(4).Replace("&amp;", "&") };
                        }
                    }
                }
            }
            return new string[] { };
        }
    }
}
