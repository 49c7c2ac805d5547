using Model;
using Urls;
using Xunit;

public class FilterTests
{
    [Fact]
    public void EachKind()
    {
        var url = new UrlInfo("http://www.example.com/Photos/Cat_01.JPG");
        Assert.True(ParserBase.Create("png; jpg", FilterKind.Exact).IsMatch(url));
        Assert.False(ParserBase.Create("gif|png", FilterKind.Exact).IsMatch(url));
        Assert.True(ParserBase.Create("dog;CAT_", FilterKind.Contains).IsMatch(url));
        Assert.False(ParserBase.Create("photos", FilterKind.Contains).IsMatch(url));
        Assert.True(ParserBase.Create("example.com", FilterKind.Word).IsMatch(url));
        Assert.False(ParserBase.Create("other", FilterKind.Word).IsMatch(url));
        Assert.False(ParserBase.Create(@"cat_\d+\.jpg$", FilterKind.Regex).IsMatch(url));
        Assert.True(ParserBase.Create(@"Cat_\d+\.JPG$", FilterKind.Regex).IsMatch(url));
        Assert.False(ParserBase.Create("(", FilterKind.Regex).IsMatch(url));
        var f = ParserBase.Create("a;b", FilterKind.Word);
        Assert.Equal("a;b", f.Pattern);
        Assert.Equal(FilterKind.Word, f.Kind);
    }

    [Fact]
    public void EmptyTermsOfAPatternMatchNothing()
    {
        var url = new UrlInfo("http://www.example.com/Photos/Cat_01.JPG");
        Assert.False(ParserBase.Create("dog;", FilterKind.Contains).IsMatch(url));
        Assert.False(ParserBase.Create("dog||other", FilterKind.Word).IsMatch(url));
    }
}
