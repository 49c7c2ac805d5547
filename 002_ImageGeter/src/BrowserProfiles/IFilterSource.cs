namespace BrowserProfiles
{
    public interface IFilterSource
    {
        string Text { get; }
        bool Matches(string text);
        string ExtractKey(string text);
        bool IsFileName(string text);
    }
}
