namespace BrowserProfiles
{
    /// <summary>
    /// 先頭の文字列で判定するフィルタです。
    /// </summary>
    public class PrefixFilter : IFilterSource
    {
        private string m_name;
        private string m_prefix;
        private int m_trimEnd;
        private string m_addressClass;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="prefix">先頭の文字列</param>
        /// <param name="trimEnd">末尾から取り除く文字数</param>
        /// <param name="addressClass">比較する名前</param>
        public PrefixFilter(string name, string prefix, int trimEnd, string addressClass)
        {
            this.m_name = name;
            this.m_prefix = prefix;
            this.m_trimEnd = trimEnd;
            this.m_addressClass = addressClass;
        }


        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_name; }
        }

        bool IFilterSource.Matches(string text)
        {
            return text.StartsWith(this.m_prefix);
        }


        string IFilterSource.ExtractTitle(string text)
        {
            string title = text.Substring(this.m_prefix.Length);
            title = title.Substring(0, title.Length - this.m_trimEnd);
            return title;
        }

        bool IFilterSource.IsAddressClass(string text)
        {
            return text == this.m_addressClass;
        }

        #endregion
    }

    /// <summary>
    /// 末尾の文字列で判定するフィルタです。
    /// </summary>
    public class SuffixFilter : IFilterSource
    {
        private string m_name;
        private string m_suffix;
        private int m_trimStart;
        private string m_addressClass;

        public SuffixFilter(string name, string suffix, int trimStart, string addressClass)
        {
            this.m_name = name;
            this.m_suffix = suffix;
            this.m_trimStart = trimStart;
            this.m_addressClass = addressClass;
        }

        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_name; }
        }

        bool IFilterSource.Matches(string text)
        {
            return text.EndsWith(this.m_suffix);
        }


        string IFilterSource.ExtractTitle(string text)
        {
            string title = text.Substring(0, text.Length - this.m_suffix.Length);
            title = title.Substring(this.m_trimStart);
            return title;
        }

        bool IFilterSource.IsAddressClass(string text)
        {
            return text == this.m_addressClass;
        }

        #endregion
    }

}
