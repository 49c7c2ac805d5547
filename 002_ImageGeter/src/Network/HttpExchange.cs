using System;
using System.IO;
using System.Text;
using Http;
using Urls;

namespace Network
{
    /// <summary>
    /// 1 回のリクエストを送信し、ステータス行とヘッダを受信します。
    /// </summary>
    class HttpExchange
    {
        readonly LevelKind _level;
        readonly string _host;
        readonly UrlInfo _url;
        readonly UrlInfo _refUrl;
        readonly TcpConnection _connection;
        readonly string _method;
        readonly string _payload;
        readonly SortKind _connectionHeader;
        readonly bool _reuse;
        readonly string _authorization;
        ResponseHeaders _headers;

        /// <summary>
        /// 受信したレスポンスヘッダを取得します。
        /// </summary>
        public ResponseHeaders Headers
        {
            get { return _headers; }
        }

        /// <param name="authorization">Authorization ヘッダの値。送らない場合は null。</param>
        public HttpExchange(LevelKind level, string host, UrlInfo url, UrlInfo refUrl, TcpConnection connection, string method, string payload, SortKind connectionHeader, bool reuse, string authorization)
        {
            _level = level;
            _host = host;
            _url = url;
            _refUrl = refUrl;
            _connection = connection;
            _method = method == null ? "GET" : method;
            _payload = payload;
            _connectionHeader = connectionHeader;
            _reuse = reuse;
            _authorization = authorization;
        }

        /// <summary>
        /// リクエストを送信し、レスポンスヘッダを読み込みます。
        /// </summary>
        /// <returns>ヘッダを受信できた場合は true。</returns>
        public bool Send()
        {
            StringBuilder request = new StringBuilder();
            string target = _connection.ViaProxy ? _url.AbsoluteUri : _url.PathAndQuery;
            request.Append(_method + " " + target + " HTTP/1.1\r\n");
            request.Append("Host: " + (_url.Port == 80 ? _host : _host + ":" + _url.Port) + "\r\n");
            string agent = Core.AppContext.Connections.SelectedUserAgent;
            if (!string.IsNullOrEmpty(agent))
                request.Append("User-Agent: " + agent + "\r\n");
            request.Append("Accept: */*\r\n");
            string language = Core.AppContext.Connections.AcceptLanguage;
            if (!string.IsNullOrEmpty(language))
                request.Append("Accept-Language: " + language + "\r\n");
            request.Append("Accept-Encoding: gzip, deflate\r\n");
            if (_refUrl != null)
                request.Append("Referer: " + _refUrl.AbsoluteUri + "\r\n");
            if (_authorization != null)
                request.Append("Authorization: " + _authorization + "\r\n");
            bool keepAlive = _reuse || _connectionHeader == SortKind.Alive;
            request.Append((_connection.ViaProxy ? "Proxy-Connection: " : "Connection: ") + (keepAlive ? "keep-alive" : "close") + "\r\n");
            if (_payload != null)
            {
                request.Append("Content-Type: application/x-www-form-urlencoded\r\n");
                request.Append("Content-Length: " + Encoding.ASCII.GetByteCount(_payload) + "\r\n");
            }
            request.Append("\r\n");
            if (_payload != null)
                request.Append(_payload);
            try
            {
                _connection.Send(request.ToString());
                do
                {
                    string line = _connection.ReadLine();
                    while (line.Length == 0)
                        line = _connection.ReadLine();
                    _headers = new ResponseHeaders(line);
                    while ((line = _connection.ReadLine()).Length != 0)
                    {
                        int index = line.IndexOf(':');
                        if (index > 0)
                            _headers.Add(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim());
                    }
                } while (_headers.StatusCode / 100 == 1);
            }
            catch (IOException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
            return true;
        }
    }
}
