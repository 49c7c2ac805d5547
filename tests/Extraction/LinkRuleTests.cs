using System.Linq;
using Extraction;
using Xunit;

public class LinkRuleTests
{
    static string[] Extract(LinkRule rule, string html)
    {
        var t = new HtmlTokenizer(html);
        t.Tokenize();
        return t.ElementTokens.Cast<MarkupTag>().Where(x => x.TagName == rule.TagName).SelectMany(rule.ExtractUrls).ToArray();
    }

    [Fact]
    public void EachRule()
    {
        Assert.Equal(new[] { "a.html?x=1&y=2" }, Extract(new LinkRule("a", "href", false), "<a name=n><A HREF='a.html?x=1&amp;y=2'>"));
        Assert.Equal(new[] { "f.html" }, Extract(new LinkRule("frame", "src", true), "<frameset><FRAME src=f.html></frameset>"));
        Assert.Equal(new[] { "i.html" }, Extract(new LinkRule("iframe", "src", true), "<iframe src=\"i.html\"></iframe>"));
        Assert.Equal(new[] { "s.jpg", "big.jpg" }, Extract(new ImageRule("img", "src", false), "<img src=\"s.jpg\" onclick=\"open('big.jpg', 'w,h'); f(' ')\">"));
        Assert.Equal(new[] { "next.html?a&b" }, Extract(new MetaRefreshRule(), "<meta name=x content=y><META HTTP-EQUIV=\"Refresh\" CONTENT=\"5; URL=next.html?a&amp;b\">"));
    }
}
