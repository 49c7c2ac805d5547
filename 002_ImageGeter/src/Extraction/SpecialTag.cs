using System;

namespace Extraction
{
    /// <summary>
    /// 要素ではないタグ (コメント、&lt;!DOCTYPE&gt;、&lt;?...?&gt;、CDATA、script/style とその本文)
    /// </summary>
    public class SpecialTag : Token
    {
        static readonly string[] rawTextTags = { "script", "style" };

        public override TokenKind Kind { get { return TokenKind.Empty; } }

        /// <summary>
        /// '&lt;' の直後の位置から特殊なタグが始まるか
        /// </summary>
        public static bool Matches(char[] source, int position)
        {
            return position < source.Length && (source[position] == '!' || source[position] == '?' || RawTextTag(source, position) != null);
        }

        /// <summary>
        /// 終わりの記号の後ろまでを切り出す
        /// </summary>
        public SpecialTag(char[] source, ref int position)
        {
            buffer = source;
            offset = position;
            string name = RawTextTag(source, position);
            string end = StartsWith(source, position, "!--") ? "-->" : StartsWith(source, position, "![CDATA[") ? "]]>" : name != null ? "</" + name : ">";
            int found = position + 1;
            while (found < source.Length && !StartsWith(source, found, end))
                found++;
            length = found - offset;
            position = Math.Min(found + end.Length, source.Length);
            if (name != null)
            {
                while (position < source.Length && source[position - 1] != '>')
                    position++;
            }
        }

        static string RawTextTag(char[] source, int position)
        {
            foreach (string name in rawTextTags)
            {
                int next = position + name.Length;
                if (StartsWith(source, position, name) && (next == source.Length || !char.IsLetterOrDigit(source[next])))
                    return name;
            }
            return null;
        }

        static bool StartsWith(char[] source, int position, string text)
        {
            return position + text.Length <= source.Length && string.Compare(new string(source, position, text.Length), text, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
