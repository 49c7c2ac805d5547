using System;
using System.Collections.Generic;

namespace Extraction
{
    public class MarkupTag : Token
    {
        string tagName;
        TextNode attributeText;
        List<HtmlAttribute> attributes;

        public string TagName
        {
            get
            {
                if (tagName == null)
                    ParseTag();
                return tagName;
            }
        }

        public override Token.TokenKind Kind { get { return Token.TokenKind.Tag; } }

        public List<HtmlAttribute> Attributes
        {
            get
            {
                if (attributes == null)
                {
                    if (attributeText == null)
                        ParseTag();
                    
                    attributes = new List<HtmlAttribute>();
                    ParseAttributes();
                }
                return attributes;
            }
        }

        public MarkupTag(char[] source, ref int position)
        {
            tagName = null;
            attributeText = null;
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
            if (attributes == null)
            {
                if (attributeText == null)
                    ParseTag();
                
                attributes = new List<HtmlAttribute>();
                ParseAttributes();
            }

            foreach (var attribute in attributes)
            {
                if (attribute.Name == name)
                    return attribute.Value;
            }
            return null;
        }

        void ParseTag()
        {
            var node = new TextNode(buffer, offset, length);
            node.Split(new char[] { ' ' }, new char[] { ' ' });
            tagName = node.Head.Text.ToLower();
            attributeText = node.Next;
        }

        void ParseAttributes()
        {
            if (attributeText == null)
                return;
            string s = attributeText.Text;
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
                attributes.Add(new HtmlAttribute(name, value));
            }
        }
    }
}
