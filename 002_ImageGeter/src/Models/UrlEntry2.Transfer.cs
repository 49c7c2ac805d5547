using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Downloader;
using Extraction;
using Model;
using Throughput;
using Urls;

namespace Models
{
    /// <summary>
    /// 接続と取得データの処理
    /// </summary>
    partial class UrlEntry2
    {
        public event StateChangedHandler StateChanged { add { stateChangedHandler += value; } remove { stateChangedHandler -= value; } }
        public event CancelHandler Checking { add { cancelHandler += value; } remove { cancelHandler -= value; } }
        public event ItemHandler ItemFound { add { itemHandler += value; } remove { itemHandler -= value; } }
        public event ItemsHandler ItemsFound { add { itemsHandler += value; } remove { itemsHandler -= value; } }
        public event ImageHandler ImageSaved { add { imageHandler += value; } remove { imageHandler -= value; } }
        public event EventHandler Updated { add { updatedHandler += value; } remove { updatedHandler -= value; } }

        /// <summary>接続中の数</summary>
        public static int ConnectionCount { get { return connectionCount; } }

        private bool rejected;
        private string title;

        public StateFlags State
        {
            get { return state; }
            set
            {
                StateFlags old = state;
                if (old == value)
                    return;
                state = value;
                if (stateChangedHandler != null)
                    stateChangedHandler(this, new StateChange(old, value));
            }
        }

        public StateFlags Flags { get { return state; } }
        public ConnectStatus Status { get { return status; } }
        public ActivityState Activity { get { return activity; } }
        public FetchMode Mode { get { return mode; } }
        public RootKind Kind { get { return rootKind; } }
        public bool IsPaused { get { return state == StateFlags.Hold; } }
        public bool IsFinished { get { return finished; } }
        public Http.ResponseHeaders Headers { get { return headers; } }
        public Ranges.StatusRange Range { get { return statusRange; } }
        public long Size { get { return size; } }
        public float Weight { get { return weight; } set { weight = value; } }
        public float Score { get { return weight; } }
        public UrlInfo Target { get { return url; } }
        public string Url { get { return url.FullUrl; } }
        public UrlEntry2 Parent { get { return parent; } }
        public UrlEntry2 SubItem { get { return parent; } }
        public QueueEntry Entry { get { return queueEntry; } }
        public QueueEntry Info { get { return queueEntry; } }
        public FileInfo LocalFile { get { return file; } }
        public string ErrorText { get { return note; } }
        public string Title { get { return title; } }
        public UrlEntry2 Display { get { return this; } }

        /// <summary>表示を更新させる</summary>
        public void Refresh()
        {
            OnChanged(EventArgs.Empty);
        }

        private void OnUpdated(EventArgs e)
        {
            if (updatedHandler != null)
                updatedHandler(this, e);
        }

        /// <summary>
        /// 接続を開始する
        /// </summary>
        public void Start()
        {
            lock (this.syncRoot)
            {
                status = ConnectStatus.Busy;
                activity = ActivityState.Loading;
                rejected = false;
                this.State = StateFlags.Paused;
                System.Threading.Interlocked.Increment(ref UrlEntry2.connectionCount);
                connection = new HttpConnection(url, parent != null ? parent.url : null, depth, manager.FilterSettings.ProxySettings.Proxy.Resolve(url));
                connection.Settings = manager.FilterSettings;
                connection.ErrorOccurred += new EventHandler(this.Connection_Error);
                connection.ResponseReceived += new HttpConnection.ResponseHandler(Connection_ResponseReceived);
                connection.ProgressChanged += new HttpConnection.ProgressHandler(Connection_ProgressChanged);
                connection.DataReceived += new HttpConnection.DataHandler(Connection_DataReceived);
                connection.Finished += new EventHandler(this.Connection_Finished);
                connection.Cancelled += new System.EventHandler(this.Connection_Cancelled);
                connection.Start();
            }
            OnChanged(EventArgs.Empty);
        }

        /// <summary>応答ヘッダを受けて、取得を続けるかサイトの規則に問い合わせる</summary>
        private void Connection_ResponseReceived(object sender, HttpConnection.ResponseEventArgs e)
        {
            headers = e.Headers;
            statusRange = e.Range;
            this.State = StateFlags.Failed;
            OnChanged(EventArgs.Empty);
            if (!statusRange.IsSuccess)
                return;
            CancelArgs check = new CancelArgs();
            if (cancelHandler != null)
                cancelHandler(this, check);
            if (check.Cancel)
            {
                rejected = true;
                e.SkipBody = true;
            }
        }

        private void Connection_ProgressChanged(object sender, HttpConnection.ProgressEventArgs e)
        {
            size = e.Bytes;
            OnUpdated(EventArgs.Empty);
        }

        /// <summary>本文を受け取り、ページは解析へ、画像は保存へ回す</summary>
        private void Connection_DataReceived(object sender, HttpConnection.DataEventArgs e)
        {
            if (!e.IsFinal || rejected)
                return;
            CloseConnection();
            size = e.Data.Length;
            status = ConnectStatus.Ready;
            if (headers != null && headers.MediaSubType != null && headers.MediaSubType.ToLower() == "html")
            {
                contentKind = ContentKind.Page;
                activity = ActivityState.Waiting;
                this.State = StateFlags.Error;
                OnChanged(EventArgs.Empty);
                DownloadManager.Parsers.Enqueue(new ParseJob(e.Data, this.Analyze));
            }
            else
            {
                contentKind = ContentKind.Binary;
                SaveImage(e.Data);
            }
        }

        /// <summary>中止された</summary>
        private void Connection_Cancelled(object sender, EventArgs e)
        {
            CloseConnection();
            status = ConnectStatus.Ready;
            activity = ActivityState.Idle;
            this.State = manager.IsPaused ? StateFlags.Active : StateFlags.Hold;
            OnCancelled(EventArgs.Empty);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>規則で断った取得を終え、失敗した取得はやり直す。どちらかなら true</summary>
        private bool Retry()
        {
            CloseConnection();
            if (rejected)
            {
                status = ConnectStatus.Ready;
                Complete(StateFlags.Stopped);
                return true;
            }
            if (queueEntry.AddAttempt() <= manager.FilterSettings.Data.ErrorRetryCount)
            {
                status = ConnectStatus.Ready;
                activity = ActivityState.Idle;
                this.State = manager.IsPaused ? StateFlags.Active : StateFlags.Hold;
                OnChanged(EventArgs.Empty);
                return true;
            }
            note = headers != null ? "HTTP " + headers.StatusCode : "接続できません";
            queueEntry.Kind = QueueEntry.EntryKind.Primary;
            OnFailed(EventArgs.Empty);
            return false;
        }

        /// <summary>取得を終える</summary>
        private void Complete(StateFlags newState)
        {
            finished = true;
            completedCount++;
            activity = ActivityState.Finished;
            queueEntry.Kind = QueueEntry.EntryKind.Secondary;
            queueEntry.AcquiredTime = DateTime.Now;
            this.State = newState;
            OnChanged(EventArgs.Empty);
            OnFinished(EventArgs.Empty);
        }

        /// <summary>ページを解析して見つかったURLを通知する</summary>
        private void Analyze(Stream body)
        {
            List<UrlEntry> links = new List<UrlEntry>();
            try
            {
                string text = Decode(((MemoryStream)body).ToArray());
                analyzer.Analyze(new HtmlTokenizer(text), ref links, ref title, url, item, parent != null ? parent.Url : null, manager.FilterSettings);
                for (int i = 0; i < links.Count; i++)
                {
                    if (links[i].Position == 0)
                        links[i].Position = links.Count - i;
                }
                if (itemsHandler != null)
                    itemsHandler(this, new ItemsArgs(links.ToArray()));
            }
            catch (Exception ex)
            {
                note = ex.Message;
                Core.ErrorLogger.LogError(ex);
            }
            Complete(StateFlags.Stopped);
        }

        static readonly Regex metaCharset = new Regex("<meta[^>]+charset\\s*=\\s*[\"']?([-\\w]+)", RegexOptions.IgnoreCase);

        /// <summary>応答ヘッダかページ自身の文字コードで文字列にする</summary>
        private string Decode(byte[] data)
        {
            string name = headers != null ? headers.CharSet : null;
            if (string.IsNullOrEmpty(name))
            {
                Match m = metaCharset.Match(System.Text.Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 4096)));
                if (m.Success)
                    name = m.Groups[1].Value;
            }
            try
            {
                if (!string.IsNullOrEmpty(name))
                    return System.Text.Encoding.GetEncoding(name).GetString(data);
            }
            catch (ArgumentException)
            {
            }
            try
            {
                return new System.Text.UTF8Encoding(false, true).GetString(data);
            }
            catch (ArgumentException)
            {
                return System.Text.Encoding.GetEncoding("shift_jis").GetString(data);
            }
        }

        /// <summary>サイトの規則に合う画像を保存先の規則で保存する</summary>
        private void SaveImage(MemoryStream data)
        {
            ImageArgs args = new ImageArgs(data);
            if (imageHandler != null)
                imageHandler(this, args);
            queueEntry.Length = data.Length;
            queueEntry.ImageSize = args.ThumbSize;
            if (!args.Ready)
            {
                Complete(StateFlags.Stopped);
                return;
            }
            activity = ActivityState.Saving;
            Http.FileStore store = new Http.FileStore(GetSavePath(), manager.FilterSettings.FileUpdateType);
            store.Start();
            if (store.IsCompleted)
            {
                Complete(StateFlags.Stopped);
                return;
            }
            FileInfo target = store.OutputFile;
            File.WriteAllBytes(target.FullName, data.ToArray());
            target.Refresh();
            file = target;
            queueEntry.SavedFile = target;
            Complete(StateFlags.Removed);
        }

        /// <summary>保存先のファイル(同じ名前のファイルがあるときの扱いは FileStore)</summary>
        private FileInfo GetSavePath()
        {
            NodeSettings s = manager.FilterSettings;
            string invalid = s.InvalidPathCharsExchange;
            string dir = s.SavePathBase;
            string pageTitle = parent != null ? parent.Title : null;
            for (int pattern = s.SavePathPatternType; pattern != 0; pattern /= 10)
            {
                switch (pattern % 10)
                {
                    case 1:
                        if (s.DateOnSaveFolder)
                            dir = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd"));
                        break;
                    case 2:
                        if (s.ExtensionOnSaveFolder && url.Extension != null)
                            dir = Path.Combine(dir, CleanName(url.Extension, invalid));
                        break;
                    case 3:
                        if (s.PageTitleOnSaveFolder && !string.IsNullOrEmpty(pageTitle))
                            dir = Path.Combine(dir, CleanName(pageTitle, invalid));
                        break;
                }
            }
            string[] parts = url.LocalPath.Split('/');
            string name = CleanName(Uri.UnescapeDataString(parts[parts.Length - 1]), invalid);
            switch (s.FolderPreservationType)
            {
                case LayoutKind.SaveFolderUrlFolderFile:
                    dir = Path.Combine(dir, CleanName(url.Host, invalid));
                    for (int i = 1; i < parts.Length - 1; i++)
                        if (parts[i].Length != 0)
                            dir = Path.Combine(dir, CleanName(Uri.UnescapeDataString(parts[i]), invalid));
                    break;
                case LayoutKind.LiteralDelivery:
                    name = CleanName(url.Host + Uri.UnescapeDataString(url.LocalPath), invalid);
                    break;
            }
            if (s.FileNamePreservationType == OrientationKind.UsePageTitle && !string.IsNullOrEmpty(pageTitle))
                name = CleanName(pageTitle, invalid) + Path.GetExtension(name);
            if (name.Length == 0)
                name = "index";
            return new FileInfo(Path.Combine(dir, name));
        }

        /// <summary>パスに使えない文字と、親フォルダなどを指す「.」だけの名前を置き換える</summary>
        private static string CleanName(string name, string exchange)
        {
            foreach (char c in "\\/:*?\"<>|\t\r\n")
                name = name.Replace(c.ToString(), exchange);
            name = name.Trim();
            return name.Trim('.').Length == 0 ? name.Replace(".", exchange) : name;
        }
    }
}
