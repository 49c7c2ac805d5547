using System;
using System.Collections.Generic;

namespace Extraction
{
    public class MarkupTag : Token
    {
        string bhj;
        TextNode bhi;
        List<HtmlAttribute> bhh;

        public string TagName
        {
            get
            {
                if (bhj == null)
                    ParseTag();
                return bhj;
            }
        }

        public override Token.TokenKind Kind { get { return Token.TokenKind.Tag; } }

        public List<HtmlAttribute> Attributes
        {
            get
            {
                if (bhh == null)
                {
                    if (bhi == null)
                        ParseTag();
                    
                    bhh = new List<HtmlAttribute>();
                    dey();
                }
                return bhh;
            }
        }

        public MarkupTag(char[] source, ref int position)
        {
            bhj = null;
            bhi = null;
            buffer = source;
            offset = position;

            while (position < buffer.Length)
            {
                if (buffer[position] == '>')
                {
                    length = position - offset;
                    position++;
                    return;
                }
                position++;
            }
            length = position - offset;
        }

        public string GetAttribute(string name)
        {
            if (bhh == null)
            {
                if (bhi == null)
                    ParseTag();
                
                bhh = new List<HtmlAttribute>();
                dey();
            }

            foreach (var attribute in bhh)
            {
                if (attribute.Name == name)
                    return attribute.Value;
            }
            return null;
        }

        void ParseTag()
        {
            var node = new TextNode(buffer, offset, length);
            node.aaz(new char[] { ' ' }, new char[] { ' ' });
            bhj = node.cms.cmq.ToLower();
            bhi = node.Next;
        }

        void dey()
        {
            if (bhi == null)
                return;
            string s = bhi.cmq;
            int i = 0;
            while (i < s.Length)
            {
                if (char.IsWhiteSpace(s[i]) || s[i] == '/')
                {
                    i++;
                    continue;
                }
                int n = i;
                while (i < s.Length && s[i] != '=' && s[i] != '/' && !char.IsWhiteSpace(s[i]))
                    i++;
                string name = s.Substring(n, i - n).ToLower();
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                    i++;
                string value = string.Empty;
                if (i < s.Length && s[i] == '=')
                {
                    for (i++; i < s.Length && char.IsWhiteSpace(s[i]); i++) { }
                    if (i < s.Length && (s[i] == '"' || s[i] == '\''))
                    {
                        int end = s.IndexOf(s[i], i + 1);
                        if (end == -1)
                            end = s.Length;
                        value = s.Substring(i + 1, end - i - 1);
                        i = end + 1;
                    }
                    else
                    {
                        for (n = i; i < s.Length && !char.IsWhiteSpace(s[i]); i++) { }
                        value = s.Substring(n, i - n);
                    }
                }
                bhh.Add(new HtmlAttribute(name, value));
            }
        }
    }
}
