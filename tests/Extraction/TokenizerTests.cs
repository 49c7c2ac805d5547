using System.Linq;
using Extraction;
using Xunit;

public class TokenizerTests
{
    const string Page = "<!DOCTYPE html>\n<HTML><Head><TITLE>t</TITLE>\n"
        + "<!-- <a href=\"hidden.html\"> -->\n"
        + "<script type=\"text/javascript\">if (a<b) document.write('<a href=\"s.html\">');</SCRIPT>\n"
        + "<style>p > a { }</style>\n"
        + "</head><body>see http://example.com/x.jpg now\n"
        + "<A HREF=\"one two.html\" Class='c d' id=plain data-x = \"y\" checked>1</a>\n"
        + "<img\nsrc=pic.jpg/></body></html>";

    [Fact]
    public void TokensAndAttributes()
    {
        var t = new HtmlTokenizer(Page);
        t.Tokenize();
        var tags = t.ElementTokens.Cast<MarkupTag>().ToList();
        Assert.Equal(new[] { "html", "head", "title", "/title", "/head", "body", "a", "/a", "img", "/body", "/html" }, tags.Select(x => x.TagName));
        Assert.Equal(4, t.TagTokens.Count);
        Assert.All(t.TagTokens, x => Assert.Equal(Token.TokenKind.Empty, x.Kind));
        Assert.StartsWith("script", t.TagTokens[2].GetText());

        MarkupTag a = tags[6];
        Assert.Equal(new[] { "href", "class", "id", "data-x", "checked" }, a.Attributes.Select(x => x.Name));
        Assert.Equal("one two.html", a.GetAttribute("href"));
        Assert.Equal("c d", a.GetAttribute("class"));
        Assert.Equal("plain", a.GetAttribute("id"));
        Assert.Equal("y", a.GetAttribute("data-x"));
        Assert.Equal("", a.GetAttribute("checked"));
        Assert.Null(a.GetAttribute("title"));
        Assert.Equal("pic.jpg/", tags[8].GetAttribute("src"));

        var urls = t.TextTokens.Cast<TextToken>().SelectMany(x => x.FindUrls());
        Assert.Equal(new[] { "http://example.com/x.jpg" }, urls);
        Assert.Equal(t.Tokens.Count, t.ElementTokens.Count + t.TagTokens.Count + t.TextTokens.Count);
    }
}
