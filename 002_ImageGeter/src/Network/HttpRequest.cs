/*
 * Wraps one HTTP exchange on an existing TcpConnection. Callers set the optional properties, then
 * call Execute, which sends the request and stores the response headers in Result. They then call
 * Run with a DownloadTask that reads the body from the same connection. Byte progress from that
 * task comes back through OnTransfer and is raised as the Progress event. The event carries a
 * PendingBytes count that handlers may consume.
 */
using System;
using System.Collections.Generic;
using Urls;
using Http;

namespace Network
{
    /// <summary>
    /// Http/1.1 に従ってページの取得を行う機能を提要します。
    /// </summary>
    class HttpRequest
    {
        /// <summary>
        /// ファイルが書き込まれた Byte 数の合計が変更されたときに発生するイベントのイベントハンドラ。
        /// </summary>
        public delegate void TransferProgressHandler(object sender, TransferProgressEventArgs e);
        /// <summary>
        /// ファイルが書き込まれた Byte 数の合計が変更されたときに発生するイベント。
        /// </summary>
        public event TransferProgressHandler Progress
        {
            // Lock-free subscribe: builds the combined delegate from a snapshot and swaps it in
            // only if _progress still equals that snapshot. If another thread changed it in the
            // meantime, CompareExchange returns the newer value and the loop retries with it.
            add
            {
                TransferProgressHandler current = _progress;
                TransferProgressHandler previous;
                do
                {
                    previous = current;
                    TransferProgressHandler combined = (TransferProgressHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _progress, combined, previous);
                }
                while (current != previous);
            }
            // The same retry loop, here removing a handler through Delegate.Remove.
            remove
            {
                TransferProgressHandler current = _progress;
                TransferProgressHandler previous;
                do
                {
                    previous = current;
                    TransferProgressHandler removed = (TransferProgressHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _progress, removed, previous);
                }
                while (current != previous);
            }
        }

        void OnProgress(TransferProgressEventArgs e)
        {
            // Copies the delegate to a local so that an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            TransferProgressHandler handler = _progress;
            if (handler != null)
                handler(this, e);
        }

        TransferProgressHandler _progress;

        string _host;                                         // 接続先ホスト。
        UrlInfo _url;                                         // 接続対象。
        UrlInfo _refUrl;                                      // 参照元。

        TcpConnection _connection;
        SortKind _connectionHeader;
        string _authorization;
        ResponseHeaders _result;                              // 取得したレスポンスの情報。
        bool _reuse;
        string _method;
        string _payload;
        /// <summary>
        /// The total byte count seen at the previous OnTransfer call. It is used to turn a running
        /// total into a delta.
        /// </summary>
        long _lastTotal;
        /// <summary>
        /// Bytes counted so far that no Progress handler has consumed yet.
        /// </summary>
        long _pending;

        #region プロパティ

        /// <summary>
        /// Connection ヘッダの値を取得または設定します。
        /// </summary>
        public SortKind ConnectionHeader
        {
            get { return _connectionHeader; }
            set { _connectionHeader = value; }
        }

        /// <summary>
        /// Authorization ヘッダの値を取得または設定します。
        /// </summary>
        public string Authorization
        {
            get { return _authorization; }
            set { _authorization = value; }
        }

        /// <summary>
        /// 取得したレスポンスの情報を取得します。
        /// </summary>
        public ResponseHeaders Result
        {
            get { return _result; }
        }

        /// <summary>
        /// 接続を再利用するかどうかを取得または設定します。
        /// </summary>
        public bool Reuse
        {
            get { return _reuse; }
            set { _reuse = value; }
        }

        /// <summary>
        /// リクエストのメソッドを取得または設定します。
        /// </summary>
        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// リクエストで送信するデータを取得または設定します。
        /// </summary>
        public string Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }

        #endregion

        /// <summary>
        /// <see cref="HttpRequest"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="uri">取得対象。</param>
        /// <param name="refUri">参照元。</param>
        /// <param name="con">通信に使用する <see cref="TcpConnection"/> オブジェクト。</param>
        public HttpRequest(UrlInfo uri, UrlInfo refUri, TcpConnection con)
        {
            _host = uri.Host;
            _url = uri;
            _refUrl = refUri;
            _connection = con;
        }

        /// <summary>
        /// データを取得します。
        /// </summary>
        /// <returns>
        /// 取得できた場合は <see cref="ModeKind.Succeeded"/>。失敗した場合は <see cref="ModeKind.Failed"/>。
        /// </returns>
        public ModeKind Execute()
        {
            // Cleared first so that Result stays null when Send fails.
            _result = null;
            // All request options are read at this point, so property changes made after Execute
            // do not affect this exchange.
            HttpExchange exchange = new HttpExchange(LevelKind.Normal, _host, _url, _refUrl, _connection, _method, _payload, _connectionHeader, _reuse, _authorization);

            if (!exchange.Send()) return ModeKind.Failed;

            _result = exchange.Headers;
            return ModeKind.Succeeded;
        }

        /// <summary>
        /// ダウンロードしたデータを指定した <see cref="DownloadTask"/> クラスのインスタンスが提要する機能で処理します。
        /// </summary>
        /// <param name="processor">ダウンロードされたデータを処理するためのオブジェクト。</param>
        /// <returns>処理されなかった場合は <see cref="ModeKind.Failed"/>、成功したら <see cref="ModeKind.Succeeded"/>。</returns>
        public ModeKind Run(DownloadTask processor)
        {
            // Hands over the same connection and the headers stored by Execute. After a failed
            // Execute, _result is null at this point.
            if (!processor.Process(_connection, _result, new DownloadTask.ProgressCallback(OnTransfer)))
                return ModeKind.Failed;
            return ModeKind.Succeeded;
        }

        /// <summary>
        /// 書きこみ進捗の通知。
        /// </summary>
        /// <param name="written">新たに書きこまれたバイト数</param>
        /// <param name="total">書きこまれたバイト数の合計</param>
        void OnTransfer(long written, long total)
        {
            // The delta is taken from total, not from written. Example: with lastTotal 1000, total
            // 1500 and pending 200, pending becomes 700.
            _pending += (total - _lastTotal);
            _lastTotal = total;
            TransferProgressEventArgs e = new TransferProgressEventArgs(written, total, _pending);
            OnProgress(e);
            // A handler may lower PendingBytes to mark bytes as used, and whatever remains is
            // carried into the next call.
            _pending = e.PendingBytes;
        }

        /// <summary>
        /// <see cref="Progress"/> イベントのコンテキスト情報を取得します。
        /// </summary>
        public class TransferProgressEventArgs
        {
            /// <summary>
            /// 新たにバッファへ書き込まれた Byte 数。
            /// </summary>
            public readonly long NewBytes;

            /// <summary>
            /// ファイルが書き込まれた Byte 数の合計。
            /// </summary>
            public readonly long TotalBytes;

            /// <summary>
            /// 帯域幅を再計算するためのバイト数。
            /// </summary>
            public long PendingBytes;

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="newBytes">新たにバッファへ書き込まれた Byte 数。</param>
            /// <param name="totalBytes">ファイルが書き込まれた Byte 数の合計。</param>
            /// <param name="pendingBytes">帯域幅を再計算するための合計バイト数。</param>
            public TransferProgressEventArgs(long newBytes, long totalBytes, long pendingBytes)
            {
                NewBytes = newBytes;
                TotalBytes = totalBytes;
                // PendingBytes is the only writable field of this class, so it is how handlers
                // report back.
                PendingBytes =  pendingBytes;
            }
        }
    }
}
