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
        /// <param name="e">抽出するタグ名</param>
        /// <param name="x">抽出する属性名</param>
        /// <param name="y">タグが通常の挙動か</param>
        public LinkRule(string e, string x, bool y)
        {
            TagName = e.ToLower();
            IsEmbedded = y;
            attributeName = x.ToLower();
        }

        /// <summary>
        /// 抽出した結果を配列で返します
        /// </summary>
        public virtual string[] ExtractUrls(MarkupTag e)
        {
            string y = e.GetAttribute(attributeName);
            if (y != null)
            {
                return new string[] { y.Replace("&amp;", "&") };
            }
            return new string[] { };
        }
    }

    /// <summary>
    /// 属性とonclick内で引用符に囲まれた文字列を抽出し　配列で返す
    /// </summary>
    public class ImageRule : LinkRule
    {
        public ImageRule(string e, string x, bool y)
            : base(e, x, y)
        {
        }
        public override string[] ExtractUrls(MarkupTag e)
        {
            string[] x = base.ExtractUrls(e);

            string y = e.GetAttribute("onclick");
            if (y != null)
            {
                string[] quoted = SplitQuotedUrls(y);
                string[] merged = new string[x.Length + quoted.Length];
                x.CopyTo(merged, 0);
                quoted.CopyTo(merged, x.Length);
                return merged;
            }
            return x;
        }

        private string[] SplitQuotedUrls(string e)
        {
            List<string> x = new List<string>();

            string[] y = e.Split(new char[] { '\'' });
            for (int i = 1; i < y.Length; i += 2)
            {
                if (y[i].Trim().Length != 0 && y[i].IndexOf(',') == -1)
                {
                    x.Add(y[i]);
                }
            }
            return x.ToArray();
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

        public override string[] ExtractUrls(MarkupTag e)
        {
            string x = e.GetAttribute("http-equiv");
            if (x != null && x.ToLower() == "refresh")
            {
                string y = e.GetAttribute("content");
                if (y != null)
                {
                    foreach (string entry in y.Split(new char[] { ';' }, 2))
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
