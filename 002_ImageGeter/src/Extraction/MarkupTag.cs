using System;
using System.Collections.Generic;

namespace Extraction
{
    public class MarkupTag : Token
    {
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
                if (attribute.czw == name)
                    return attribute.czx;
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
    }
}
