namespace BrowserProfiles
{
    public interface IFilterSource
    {
        string Text { get; }
        bool Matches(string text);
    }
}
