namespace BrowserProfiles
{
    public interface IFilterSource
    {
        string Text { get; }
        bool Matches(string text);
        string ExtractTitle(string text);
        bool IsAddressClass(string text);
    }
}
