using System;

namespace Urls
{
	partial class UrlInfo
	{
		private string extension;
		private string fileName;
		private string normalizedUrl;
		private string host;
		private int port;
		private string originalUrl;
		private Uri uri;

		public string Extension
		{
			get
			{
				if (extension == null)
				{
					string path = ParsedUri.LocalPath;
					int index = path.LastIndexOf('.');
					if (index > path.LastIndexOf('/'))
						extension = path.Substring(index + 1).ToLower();
				}
				return extension;
			}
		}
		public string FileName
		{
			get
			{
				if (fileName == null)
				{
					fileName = ParsedUri.LocalPath;
					int index = fileName.LastIndexOf('/');
					if (index != -1)
						fileName = fileName.Substring(index + 1);
					fileName = fileName.ToLower();
				}
				return fileName;
			}
		}
		public string NormalizedUrl
		{
			get
			{
				if (normalizedUrl == null)
					normalizedUrl = ParsedUri.Scheme + "://" + ParsedUri.Authority + ParsedUri.LocalPath;
				return normalizedUrl;
			}
		}
		public string Host
		{
			get
			{
				if (host == null)
					host = ParsedUri.Host;
				return host;
			}
		}
		public string Scheme
		{
			get { return ParsedUri.Scheme; }
		}
		public string LocalPath
		{
			get { return ParsedUri.LocalPath; }
		}
		public string PathAndQuery
		{
			get { return ParsedUri.PathAndQuery; }
		}
		public string Query
		{
			get { return ParsedUri.Query; }
		}
		public Uri ParsedUri
		{
			get
			{
				if (uri == null)
					uri = new Uri(originalUrl);
				return uri;
			}
		}
		public int Port
		{
			get
			{
				if (port == 0)
					port = ParsedUri.Port;
				return port;
			}
		}
		public string AbsoluteUri
		{
			get { return ParsedUri.AbsoluteUri; }
		}
		public string FullUrl
		{
			get { return AbsoluteUri; }
		}
		public string Address
		{
			get { return AbsoluteUri; }
		}
		public string DisplayName
		{
			get { return AbsoluteUri; }
		}
		public string Key
		{
			get { return AbsoluteUri; }
		}
		public string SortKey
		{
			get { return AbsoluteUri; }
		}

		public UrlInfo(string url)
		{
			this.originalUrl = url;
		}
		public UrlInfo(UrlInfo baseUrl, string relativeUrl)
		{
			if (baseUrl.uri == null)
			{
				this.uri = new Uri(new Uri(baseUrl.originalUrl), relativeUrl);
				return;
			}
			this.uri = new Uri(baseUrl.uri, relativeUrl);
		}

		public override string ToString()
		{
			return ParsedUri.ToString();
		}
	}
}
