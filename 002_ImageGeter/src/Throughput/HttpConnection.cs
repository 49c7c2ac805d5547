/*
 * Downloads one URL over its own TcpConnection on a worker thread. Run connects using the host,
 * port and proxy flag from the TransferBase options. It lowers the host's shared scale in Throttle
 * while the transfer runs, and raises Finished on failure or Cancelled on abort. Abort may come
 * from another thread and coordinates with Run through the _aborted and _running flags. Run always
 * ends by clearing _running and calling Cleanup on the options. Throttle, Runner and the speed
 * meter are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using Threading.Runner;
using Urls;
using Transfer;
using Network;
using Http;
using Ranges;
using Core;

namespace Throughput
{
    /// <summary>
    /// 1 つのピクチャを取得するための機能を提要します。
    /// </summary>
    partial class HttpConnection
    {
        /// <summary>
        /// IP アドレスを検出するための正規表現。
        /// </summary>
        static Regex _ipAddressPattern = new Regex(@"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");

        /// <summary>
        /// 取得失敗回数等のパラメータを調整するために使用します。
        /// </summary>
        public static readonly ConnectionThrottle Throttle = new ConnectionThrottle();

        /// <summary>
        /// 同時に接続可能な接続の管理を行います。
        /// </summary>
        public static ThreadRunner Runner = new ThreadRunner("HTTPコネクション");

        /// <summary>
        /// 速度測定メソッドを取得します。
        /// </summary>
        static SpeedMeter _speedMeter = SpeedMeter.Instance;

        #region フィールド

        /// <summary>
        /// Nesting value taken from the constructor.
        /// </summary>
        readonly int _nest;

        EventHandler _connected;
        ResponseHandler _responseReceived;
        DataHandler _dataReceived;
        ProgressHandler _progressChanged;

        /// <summary>
        /// 接続対象。
        /// </summary>
        readonly UrlInfo _url;

        /// <summary>
        /// 参照元。
        /// </summary>
        readonly UrlInfo _refUrl;

        /// <summary>
        /// 通信用オブジェクト。
        /// </summary>
        TcpConnection _connection;

        StatusRange _range;
        ResponseHeaders _headers;
        long _receivedBytes;

        /// <summary>
        /// 中断が要求された場合は true。
        /// </summary>
        bool _aborted;

        /// <summary>
        /// True only while Run is executing. Abort uses it to decide whether to raise Cancelled
        /// itself.
        /// </summary>
        bool _running;
        string _fileName;

        /// <summary>
        /// 接続のオプション。
        /// </summary>
        TransferBase _options;

        #endregion

        #region プロパティ

        /// <summary>
        /// 取得の失敗イベントのイベントデリゲート。
        /// </summary>
        public event EventHandler Finished
        {
            // Lock-free subscribe: retries until CompareExchange installs the combined delegate
            // over an unchanged snapshot.
            add
            {
                EventHandler current = _finished;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _finished, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = _finished;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _finished, removed, previous);
                }
                while (current != previous);
            }
        }

        void OnFinished(EventArgs e)
        {
            // Copies the delegate to a local so that a concurrent unsubscribe cannot leave a null
            // to invoke.
            EventHandler handler = _finished;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 取得の失敗イベント。
        /// </summary>
        EventHandler _finished;

        /// <summary>
        /// 取得の中断イベント。
        /// </summary>
        public event EventHandler Cancelled
        {
            add
            {
                EventHandler current = _cancelled;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _cancelled, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = _cancelled;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _cancelled, removed, previous);
                }
                while (current != previous);
            }
        }

        void OnCancelled(EventArgs e)
        {
            // 中止と接続用スレッドの両方から呼ばれるので、通知は一度だけにする
            EventHandler handler = System.Threading.Interlocked.Exchange(ref _cancelled, null);
            // Because of the Exchange, a second call from either Abort or Run finds null and
            // invokes nothing.
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 取得の中断イベント。
        /// </summary>
        EventHandler _cancelled;

        #endregion

        #region イベント

        /// <summary>
        /// ファイルのダウンロード完了時のコンテキスト情報を格納します。
        /// </summary>
        public class ResponseEventArgs : EventArgs
        {
            #region フィールド

            /// <summary>
            /// 次回の接続で使用するレスポンス情報。
            /// </summary>
            public readonly ResponseHeaders Headers;

            /// <summary>
            /// ステータスコードの範囲。
            /// </summary>
            public readonly StatusRange Range;

            /// <summary>
            /// 書きこんだファイルの名前。書きこまなかった場合は null。
            /// </summary>
            public FileInfo SavedFile;

            /// <summary>
            /// 本体を受信しない場合は <see langword="true"/>。
            /// </summary>
            public bool SkipBody;

            #endregion

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="headers">次回の接続で使用する <see cref="ResponseHeaders"/> オブジェクト。</param>
            /// <param name="range">ステータスコードの範囲。</param>
            public ResponseEventArgs(ResponseHeaders headers, StatusRange range)
            {
                Headers = headers;
                Range = range;
                // SkipBody starts from the range's value and is writable, so handlers can change
                // it. SavedFile stays null until a handler records a file.
                SkipBody = range.SkipBody;
                SavedFile = null;
            }
        }

        /// <summary>
        /// ファイルがダウンロードし終わるごとに発生するイベントのイベントハンドラ。
        /// </summary>
        public delegate void ResponseHandler(object sender, ResponseEventArgs e);

        public class DataEventArgs : EventArgs
        {
            public readonly MemoryStream Data;
            public readonly bool IsFinal;

            public DataEventArgs(MemoryStream rawDataStream, bool isFinal)
            {
                Data = rawDataStream;
                IsFinal = isFinal;

            }
        }

        public delegate void DataHandler(object sender, DataEventArgs e);

        public class ProgressEventArgs : EventArgs
        {
            public readonly long Bytes;
            public ProgressEventArgs(long bytes)
            {
                Bytes = bytes;
            }
        }

        public delegate void ProgressHandler(object sender, ProgressEventArgs e);

        #endregion

        /// <summary>
        /// フィールドをクラスのインスタンスで直接初期化します。
        /// </summary>
        static HttpConnection()
        {
        }

        /// <summary>
        /// <see cref="HttpConnection"/>クラスのインスタンスを初期化します。
        /// </summary>
        public HttpConnection(UrlInfo url, UrlInfo refUrl, int nest, TransferBase conOption)
        {
            // Only stores the arguments. No connection is opened until Run.
            _url = url;
            _options = conOption;
            _refUrl = refUrl;
            _receivedBytes = 0;
            _nest = nest;
        }

        /// <summary>
        /// データの取得を中断します。
        /// </summary>
        public void Abort()
        {
            // Set first so that Run sees the abort at its next check.
            _aborted = true;
            // Read once into a local so the task cannot change between the check and Stop.
            DownloadTask task = _task;
            if (task != null)
                task.Stop();
            // When Run is not executing, no Cancelled is raised here. A Run that starts later
            // raises it itself after connecting, when it sees _aborted.
            if (_running)
                OnCancelled(EventArgs.Empty);
        }

        /// <summary>
        /// スレッド開始時に呼び出されるメソッド。
        /// </summary>
        void Run()
        {
            _running = true;
            try
            {
                // 通信用クラスを初期化
                _connection = new TcpConnection();
                // A failed connect raises Finished before AddFailure and skips Throttle entirely,
                // since Slowdown has not been called yet.
                if (!_connection.Connect(_options.Host, _options.Port, _options.IsProxy))
                {
                    OnFinished(EventArgs.Empty);
                    _options.AddFailure();
                    return;
                }

                // Marks the host as busier while this transfer runs. Each exit path below calls
                // Speedup to undo it.
                Throttle.Slowdown(_url);

                // 中断
                if (_aborted)
                {
                    // Abort arrived while connecting: disconnect, report the cancellation, undo
                    // the slowdown and count a failure.
                    _connection.Disconnect();
                    OnCancelled(EventArgs.Empty);
                    Throttle.Speedup(_url);
                    _options.AddFailure();
                    return;
                }

                // 取得開始イベント
                OnConnected(EventArgs.Empty);

                // データ取得
                try
                {
                    // Receive returns true on success, and success raises neither Finished nor
                    // Cancelled in this method.
                    if (Receive())
                    {
                        _connection.Disconnect();
                    }
                    else
                    {
                        _connection.Disconnect();
                        // A false result after Abort counts as a cancellation, so AddFailure is
                        // not called.
                        if (_aborted) OnCancelled(EventArgs.Empty);
                        else
                        {
                            _options.AddFailure();
                            OnFinished(EventArgs.Empty);
                        }
                    }
                    // Runs after both outcomes of Receive.
                    Throttle.Speedup(_url);
                }
                catch (ThreadAbortException)
                {
                    // 通信用クラス停止
                    _connection.Disconnect();

                    OnFinished(EventArgs.Empty);
                    Throttle.Speedup(_url);
                }
            }
            catch (Exception ex)
            {
                // The error is logged, and the transfer is then handled like a failed one:
                // Finished is raised and the throttle is restored.
                ErrorLogger.LogError(ex);
                _connection.Disconnect();
                OnFinished(EventArgs.Empty);
                Throttle.Speedup(_url);
            }
            finally
            {
                // 後処理
                _running = false;
                // Runs on every exit, including the early returns after a failed connect or an
                // abort.
                _options.Cleanup();
            }
        }
    }
}
