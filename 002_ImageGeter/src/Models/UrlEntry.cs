using Extraction;
using Urls;

namespace Models
{
    /// <summary>
    /// 見つかったURLの情報を保管します。
    /// </summary>
    class UrlEntry
    {
        /// <summary>
        /// URL
        /// </summary>
        public readonly UrlInfo Url;

        /// <summary>
        /// URLを見つけたルール
        /// </summary>
        public readonly LinkRule Origin;

        /// <summary>
        /// URLのホスト
        /// </summary>
        public readonly string Host;

        /// <summary>
        /// URLのパス
        /// </summary>
        public readonly string Path;

        public int Position;

        public readonly bool IsExternal;

        public UrlEntry(UrlInfo url, LinkRule origin, UrlInfo page)
        {
            this.Url = url;
            this.Origin = origin;
            this.Host = this.Url.Host; // Host

            if (Url.Scheme == System.Uri.UriSchemeHttp)
            {
                string 元のパス = url.ParsedUri.AbsolutePath; // 元のURLのパス(クエリは後で付ける)
                string パス = 元のパス;

                // 「/../」の除去
                while (パス.IndexOf("/../") != -1)
                    パス = パス.Replace("/../", "/");

                // 「//」の除去
                while (パス.IndexOf("//") != -1)
                    パス = パス.Replace("//", "/");

                if (元のパス.Length != パス.Length)
                {
                    this.Path = パス + this.Url.Query;
                    Url = new UrlInfo(System.Uri.UriSchemeHttp + "://" + url.ParsedUri.Authority + this.Path);
                }
                else
                {
                    this.Path = this.Url.PathAndQuery;
                }

                this.IsExternal = CheckExternal(page);
            }
        }

        /// <summary>
        /// URLが指定されたページのディレクトリの外を指しているかを返します。
        /// </summary>
        /// <param name="page">リンク元のURL</param>
        /// <returns>外を指しているならtrue</returns>
        private bool CheckExternal(UrlInfo page)
        {
            string target = page.FullUrl;
            target = target.Substring(0, target.LastIndexOf('/') + 1);
            return !this.Url.FullUrl.StartsWith(target);
        }
    }
}
