namespace BrowserProfiles
{
    /// <summary>
    /// 先頭の文字列で判定するフィルタです。
    /// </summary>
    public class PrefixFilter : IFilterSource
    {
        private string m_機能;
        private string m_先頭の何か;
        private int m_後端の枠数;
        private string m_ファイル名;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="e">名称</param>
        /// <param name="x">先頭の文字列</param>
        /// <param name="y">末尾から取り除く文字数</param>
        /// <param name="nosaveSelected">比較する名前</param>
        public PrefixFilter(string e, string x, int y, string nosaveSelected)
        {
            this.m_機能 = e;
            this.m_先頭の何か = x;
            this.m_後端の枠数 = y;
            this.m_ファイル名 = nosaveSelected;
        }


        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_機能; }
        }

        bool IFilterSource.Matches(string e)
        {
            return e.StartsWith(this.m_先頭の何か);
        }


        string IFilterSource.ExtractKey(string e)
        {
            string x = e.Substring(this.m_先頭の何か.Length);
            x = x.Substring(0, x.Length - this.m_後端の枠数);
            return x;
        }

        bool IFilterSource.IsFileName(string e)
        {
            return e == this.m_ファイル名;
        }

        #endregion
    }

    /// <summary>
    /// 末尾の文字列で判定するフィルタです。
    /// </summary>
    public class SuffixFilter : IFilterSource
    {
        private string m_機能;
        private string m_命令;
        private int m_開始時点のちいき;
        private string m_都;

        public SuffixFilter(string e, string x, int y, string @as)
        {
            this.m_機能 = e;
            this.m_命令 = x;
            this.m_開始時点のちいき = y;
            this.m_都 = @as;
        }

        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_機能; }
        }

        bool IFilterSource.Matches(string e)
        {
            return e.EndsWith(this.m_命令);
        }


        string IFilterSource.ExtractKey(string e)
        {
            string x = e.Substring(0, e.Length - this.m_命令.Length);
            x = x.Substring(this.m_開始時点のちいき);
            return x;
        }

        bool IFilterSource.IsFileName(string e)
        {
            return e == this.m_都;
        }

        #endregion
    }

}
