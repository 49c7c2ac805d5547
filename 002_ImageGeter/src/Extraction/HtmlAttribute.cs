namespace Extraction
{
    /// <summary>
    /// タグの属性 (名前は小文字)
    /// </summary>
    public class HtmlAttribute
    {
        public readonly string Name;
        public readonly string Value;

        public HtmlAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
