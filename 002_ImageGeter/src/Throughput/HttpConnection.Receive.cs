using System;
using System.IO;
using System.Text;
using System.Threading;
using Core;
using Http;
using Model;
using Network;
using Scheduling;
using Urls;

namespace Throughput
{
    partial class HttpConnection
    {
        EventHandler _errorOccurred;
        DownloadTask _task;

        /// <summary>
        /// 接続先サイトの設定 (リファラ、認証、ファイルの保存方法)。null の場合は使用しません。
        /// </summary>
        public NodeSettings Settings;

        public event EventHandler Connected { add { _connected += value; } remove { _connected -= value; } }
        public event EventHandler ErrorOccurred { add { _errorOccurred += value; } remove { _errorOccurred -= value; } }
        public event ResponseHandler ResponseReceived { add { _responseReceived += value; } remove { _responseReceived -= value; } }
        public event DataHandler DataReceived { add { _dataReceived += value; } remove { _dataReceived -= value; } }
        public event ProgressHandler ProgressChanged { add { _progressChanged += value; } remove { _progressChanged -= value; } }

        void OnConnected(EventArgs e) { EventHandler handler = _connected; if (handler != null) handler(this, e); }
        void OnErrorOccurred(EventArgs e) { EventHandler handler = _errorOccurred; if (handler != null) handler(this, e); }
        void OnResponseReceived(ResponseEventArgs e) { ResponseHandler handler = _responseReceived; if (handler != null) handler(this, e); }
        void OnDataReceived(DataEventArgs e) { DataHandler handler = _dataReceived; if (handler != null) handler(this, e); }
        void OnProgressChanged(ProgressEventArgs e) { ProgressHandler handler = _progressChanged; if (handler != null) handler(this, e); }

        /// <summary>
        /// 最後に受信したレスポンスヘッダ。
        /// </summary>
        public ResponseHeaders Headers { get { return _headers; } }

        /// <summary>
        /// 受信したバイト数。
        /// </summary>
        public long ReceivedBytes { get { return _receivedBytes; } }

        /// <summary>
        /// 接続用スレッドで取得を開始します。
        /// </summary>
        public void Start()
        {
            Runner.Run(new ThreadStart(Run));
        }

        /// <summary>
        /// リクエストを送り、ステータスに応じてリダイレクト・認証を行い、本体を受信します。
        /// </summary>
        /// <returns>通信が最後まで行えた場合は true。</returns>
        bool Receive()
        {
            UrlInfo url = _url;
            UrlInfo refUrl = SelectReferer();
            string authorization = null;
            bool authorized = false;
            int redirects = 0;
            while (true)
            {
                HttpRequest request = new HttpRequest(url, refUrl, _connection);
                request.Reuse = true;
                request.Authorization = authorization;
                if (request.Execute() == ModeKind.Failed || _aborted)
                    return false;
                _headers = request.Result;
                _range = AppDefaults.StatusRanges[_headers.StatusCode];

                UrlInfo next = null;
                if (_range.NeedsAuthorization && !authorized)
                {
                    authorized = true;
                    authorization = FindAuthorization(url);
                    if (authorization != null)
                        next = url;
                }
                else if (_range.IsRedirect && _headers.Location != null && redirects++ < ProtocolLimits.RetryCount)
                {
                    next = new UrlInfo(url, _headers.Location);
                    authorization = null;
                    authorized = false;
                }
                if (next != null)
                {
                    bool reusable = next.Host == url.Host && next.Port == url.Port && _headers.Connection != SortKind.Close
                        && (_headers.Version != "HTTP/1.0" || _headers.Connection == SortKind.Alive)
                        && (_headers.ContentLength.HasValue || _headers.IsChunked)
                        && request.Run(new InMemoryStore()) == ModeKind.Succeeded;
                    url = next;
                    if (!reusable && !Reconnect(url))
                        return false;
                    continue;
                }

                ResponseEventArgs e = new ResponseEventArgs(_headers, _range);
                OnResponseReceived(e);
                if (!_range.IsValid || _range.NeedsAuthorization || _range.IsRedirect)
                {
                    OnErrorOccurred(EventArgs.Empty);
                    return true;
                }
                if (!_range.IsSuccess || e.SkipBody)
                {
                    OnFinished(EventArgs.Empty);
                    return true;
                }

                DownloadTask task;
                if (e.SavedFile != null)
                    task = new FileStore(e.SavedFile, Settings == null ? ScanMode.Overwrite : Settings.FileUpdateType);
                else
                    task = new InMemoryStore();
                _task = task;
                request.Progress += new HttpRequest.TransferProgressHandler(OnTransferProgress);
                bool received = !_aborted && request.Run(task) == ModeKind.Succeeded;
                _task = null;
                if (!received)
                {
                    if (e.SavedFile != null && !task.IsCompleted)
                        task.OutputFile.Delete();
                    return false;
                }
                if (e.SavedFile == null)
                {
                    OnDataReceived(new DataEventArgs(((InMemoryStore)task).Stream, true));
                    return true;
                }
                e.SavedFile = task.IsCompleted ? null : task.OutputFile;
                _fileName = e.SavedFile == null ? null : e.SavedFile.FullName;
                OnFinished(EventArgs.Empty);
                return true;
            }
        }

        void OnTransferProgress(object sender, HttpRequest.TransferProgressEventArgs e)
        {
            _receivedBytes = e.TotalBytes;
            e.PendingBytes = 0;
            OnProgressChanged(new ProgressEventArgs(e.TotalBytes));
        }

        /// <summary>
        /// 接続し直します。プロキシを使う場合はプロキシへ接続します。
        /// </summary>
        bool Reconnect(UrlInfo url)
        {
            _connection.Disconnect();
            _connection = new TcpConnection();
            if (_options.IsProxy)
                return _connection.Connect(_options.Host, _options.Port, true);
            return _connection.Connect(url.Host, url.Port, false);
        }

        /// <summary>
        /// サイトの設定に従ってリファラを決めます。
        /// </summary>
        UrlInfo SelectReferer()
        {
            if (Settings == null)
                return _refUrl;
            if (_refUrl == null)
                return string.IsNullOrEmpty(Settings.DefaultReferer) ? null : new UrlInfo(Settings.DefaultReferer);
            if (Settings.OutSiteWithoutReferer && _refUrl.Host != _url.Host)
                return null;
            return _refUrl;
        }

        /// <summary>
        /// サイトの認証情報から URL に合うものを探し、Authorization ヘッダの値を返します。
        /// </summary>
        string FindAuthorization(UrlInfo url)
        {
            if (Settings == null)
                return null;
            AuthorizationEntry entry = Settings.Authorizations.Find(url);
            if (entry == null)
                return null;
            return "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(entry.UserName + ":" + entry.Password));
        }
    }
}
