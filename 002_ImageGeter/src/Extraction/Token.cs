/*
 * Splits markup text into tokens that refer to slices of a shared character array. Token keeps the
 * array, offset and length and rebuilds the slice as a string in GetText. TextToken takes the text
 * from the caller's position up to the next '<' or the end, and moves that position forward.
 * FindUrls searches the slice with a regular expression and returns http addresses, with &amp;
 * turned into & and a missing leading h put back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Extraction
{
    /// <summary>
    /// Subclasses set buffer, offset and length, and Kind tells them apart.
    /// </summary>
    public abstract class Token
    {
        /// <summary>
        /// 切り出した文字列を返します
        /// </summary>
        /// <returns>切り出した文字列</returns>
        public string GetText()
        {
            // A new string is built from the slice on each call.
            return new string(buffer, offset, length);
        }

        /// <summary>
        /// 初期化用関数
        /// 他オブジェクトからクラスを作らさないためprotectedにする
        /// </summary>
        protected Token() { }

        /// <summary>
        /// 種類
        /// </summary>
        public enum TokenKind
        {
            /// <summary>
            /// 空
            /// </summary>
            Empty = 0,
            /// <summary>
            /// タグ
            /// </summary>
            Tag = 1,
            /// <summary>
            /// 平文
            /// </summary>
            Text = 2,
        }

        /// <summary>
        /// タグの分類
        /// </summary>
        public abstract TokenKind Kind { get; }

        /// <summary>
        /// 元の文字列情報
        /// </summary>
        protected char[] buffer;
        /// <summary>
        /// 切り出し開始地点
        /// </summary>
        protected int offset;
        /// <summary>
        /// 切り出し長さ
        /// </summary>
        protected int length;

    }

    /// <summary>
    /// 平文として解析した結果
    /// </summary>
    public class TextToken : Token
    {
        /// <summary>
        /// 平文であることを返す
        /// </summary>
        public override TokenKind Kind
        {
            get { return TokenKind.Text; }
        }

        /// <summary>
        /// 次のタグの直前までを平文として切り出す
        /// </summary>
        /// <param name="source">元の文字列</param>
        /// <param name="position">開始位置。終了位置が返る</param>
        public TextToken(char[] source, ref int position)
        {
            // The source array is kept by reference, so GetText reads whatever it holds at the
            // time of the call.
            buffer = source;
            offset = position;

            // 次のタグを探してその位置の直前までを対象とする。
            while (position < buffer.Length)
            {
                // position stops on the '<' itself, so the next token starts at the tag; "ab<p>"
                // read from 0 gives length 2 and position 2.
                if (buffer[position] == '<')
                {
                    // タグの開始位置の直前までを平文とする
                    length = position - offset;
                    return;
                }
                position++;
            }
            // 最後まで平文だった
            length = position - offset;
        }

        /// <summary>
        /// 平文に含まれるURIを探す
        /// </summary>
        /// <returns>URIの配列</returns>
        public string[] FindUrls()
        {
            List<string> buf = new List<string>();
            // The pattern's leading h is optional, and a match stops at the first character
            // outside the listed set, such as a space, a double quote or '<'.
            for (Match mch = urlPattern.Match(GetText()); mch.Success; mch = mch.NextMatch())
            {
                string temp = mch.Value.Replace("&amp;", "&");
                if (temp[0] != 'h')
                {
                    buf.Add("h" + temp);
                }
                else
                {
                    buf.Add(temp);
                }
            }

		    return buf.ToArray();
        }

        /// <summary>
        /// URIが記述されているか判定する正規表現オブジェクト
        /// </summary>
        private static System.Text.RegularExpressions.Regex urlPattern = new System.Text.RegularExpressions.Regex("h?ttp://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+");
    }
}
