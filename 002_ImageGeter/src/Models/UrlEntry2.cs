using System;
using System.IO;
using Throughput;
using Urls;
using SearchAnalyzers;

namespace Models
{
    /// <summary>
    /// 予約情報用格納クラス
    /// </summary>
    partial class UrlEntry2
    {
        public class StateChange
        {
            /// <summary>
            /// 古いステータス情報
            /// </summary>
            public readonly StateFlags OldState;

            /// <summary>
            /// 新しいステータス情報
            /// </summary>
            public readonly StateFlags NewState;


            public StateChange(StateFlags oldState, StateFlags newState)
            {
                OldState = oldState;
                NewState = newState;
            }
        }

        /// <summary>
        /// ステータス変更用デリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void StateChangedHandler(object sender, StateChange e);


        /// <summary>
        /// URLリストの情報クラス <see cref="CancelHandler"/> のイベント引数を表します。
        /// </summary>
        public class CancelArgs : EventArgs
        {
            /// <summary>
            /// 表示対象を変更するか
            /// </summary>
            public bool Cancel = false;
        }

        /// <summary>
        /// URLリストの情報を変更したときに発生するイベントデリゲートを表します。
        /// </summary>
        /// <param name="sender">イベントのソース。</param>
        /// <param name="e">データを含むイベント。</param>
        public delegate void CancelHandler(object sender, CancelArgs e);


        /// <summary>
        /// アップデートメッセージ受け渡し用クラス
        /// </summary>
        public class ItemArgs : EventArgs
        {
            /// <summary>
            /// 対象URL
            /// </summary>
            public readonly UrlInfo Item;

            /// <summary>
            /// アップデートメッセージ
            /// </summary>
            /// <param name="item"></param>
            public ItemArgs(UrlInfo item)
            {
                Item = item;
            }
        }

        /// <summary>
        /// 通知先デリゲート宣言
        /// </summary>
        public delegate void ItemHandler(object sender, ItemArgs e);


        /// <summary>
        /// ターゲットライン受け渡し用クラス
        /// </summary>
        public class ItemsArgs : EventArgs
        {
            /// <summary>
            /// 変更時に追加対象となるdataset列
            /// </summary>
            public readonly UrlEntry[] Items;

            /// <summary>
            /// ターゲットライン受け渡し
            /// </summary>
            /// <param name="items">ターゲットライン</param>
            public ItemsArgs(UrlEntry[] items)
            {
                Items = items;
            }
        }

        /// <summary>
        /// 通知先デリゲート宣言
        /// </summary>
        public delegate void ItemsHandler(object sender, ItemsArgs e);

        /// <summary>
        /// サムネイル生成通知用クラス
        /// </summary>
        public class ImageArgs : EventArgs
        {
            /// <summary>
            /// サムネイル生成要求ストリーム
            /// </summary>
            public readonly System.IO.MemoryStream Stream;

            /// <summary>
            /// サムネイルの生成を行ったか
            /// </summary>
            public bool Ready;

            /// <summary>
            /// サムネイル生成サイズ
            /// </summary>
            public System.Drawing.Size ThumbSize;


            /// <summary>
            /// サムネイル生成クラス
            /// </summary>
            public ImageArgs(System.IO.MemoryStream stream)
            {
                Stream = stream;
                ThumbSize = System.Drawing.Size.Empty;
            }

        }

        public delegate void ImageHandler(object sender, ImageArgs e);

        #region Sender

        /// <summary>
        /// ステータス変更通知用デリゲートクラス
        /// </summary>
        public event EventHandler Changed;

        private void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }



        /// <summary>
        /// 取得が完了した場合に通知する
        /// </summary>
        public event EventHandler Finished;

        private void OnFinished(EventArgs e)
        {
            if (Finished != null)
                Finished(this, e);
        }



        /// <summary>
        /// 表示情報を変更したときの通知先デリゲート用クラス
        /// </summary>
        public event EventHandler Failed;

        private void OnFailed(EventArgs e)
        {
            if (Failed != null)
                Failed(this, e);
        }




        /// <summary>
        /// 新規ターゲットを追加した場合の受け渡しに使用する
        /// </summary>
        public event EventHandler Cancelled;

        private void OnCancelled(EventArgs e)
        {
            if (Cancelled != null)
                Cancelled(this, e);
        }

        #endregion Sender


        /// <summary>
        /// 接続中の数
        /// </summary>
        private static int connectionCount;

        private CancelHandler cancelHandler;
        private StateChangedHandler stateChangedHandler;
        private ItemHandler itemHandler;
        private ItemsHandler itemsHandler;
        private ImageHandler imageHandler;
        private EventHandler updatedHandler;
        private QueueEntry queueEntry;
        private HttpConnection connection;
        private UrlInfo url;
        private readonly UrlEntry2 parent;
        private readonly UrlInfo item;
        private string extra;
        private Http.ResponseHeaders headers;
        private Ranges.StatusRange statusRange;
        private int completedCount;
        private int length;
        private int depth;
        private string note;
        private ConnectStatus status;
        private ActivityState activity;
        private StateFlags state;
        private FetchMode mode;
        private long size;
        private bool finished;
        private FileInfo file;
        private bool selected;
        private readonly DownloadManager manager;
        private ContentKind contentKind;
        private SearchAnalyzer analyzer;
        private RootKind rootKind;
        private string key;
        private float weight;
        private object syncRoot;



        /// <summary>
        /// 利用する属性情報
        /// </summary>
        public string Label
        {
            get
            {
                if (label == null)
                {
                    label = url.DisplayName;
                }
                return label;
            }
        }
        private string label;
        
        /// <summary>
        /// 手動解析用のターゲットを取得
        /// </summary>
        public UrlInfo Item
        {
            get { return item; }
        }

        /// <summary>
        /// 対象取得数
        /// </summary>
        public int CompletedCount
        {
            get { return completedCount; }
        }

        /// <summary>
        /// 内部リンク数
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// 外部リンク数
        /// </summary>
        public int Depth
        {
            get { return depth; }
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        /// <summary>
        /// 対象URL一覧リストに表示するかどうか
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                {
                    return;
                }

                selected = value;
                this.OnUpdated(EventArgs.Empty);
            }
        }

        
        
        /// <summary>
        /// ネットワークインスタンスのコンストラクタ
        /// </summary>
        public UrlEntry2(QueueEntry entry, DownloadManager manager)
        {
            this.weight = 1f;
            this.syncRoot = new object(); 

            file = entry.SavedFile;

            status = ConnectStatus.Ready;
            activity = ActivityState.Idle;
            this.State = StateFlags.Limited;

            parent = null;


            url = entry.Source;
            queueEntry = entry;
            item = null;

            this.completedCount = 0;
            this.length = 0;
            this.depth = 0;

            extra = null;

            this.selected = false;
            this.manager = manager;

            mode = FetchMode.Fixed;

            rootKind = RootKind.Child;
            contentKind = ContentKind.Page;
        }

        /// <summary>
        /// ターゲット取得用コンストラクタ
        /// </summary>
        public UrlEntry2(QueueEntry entry, UrlEntry2 parent, UrlInfo item, int length, int depth, DownloadManager manager)
        {
            this.weight = 1f;
            this.syncRoot = new object(); 

            file = entry.SavedFile;

            status = ConnectStatus.Ready;
            activity = ActivityState.Loading;
            this.State = StateFlags.Hold;


            this.parent = parent;
            url = entry.Source;

            queueEntry = entry;
            this.item = item;

            this.completedCount = 0;
            this.length = length;
            this.depth = depth;

            extra = null;

            this.selected = false;
            this.manager = manager;

            mode = FetchMode.Auto;

            rootKind = RootKind.Child;

            string path = entry.Source.LocalPath.ToLower();

            if ( path.EndsWith(".html") == true 
                || path.EndsWith(".htm") == true 
                || path.EndsWith("php")  == true 
                || path.EndsWith("/") == true
                )
            {
                contentKind = ContentKind.Page; //任意のページ
            }
            else
            {
                contentKind = ContentKind.Binary; //無視
            }


            if (this.parent != null)
            {
                analyzer = this.parent.analyzer.Derive(this.manager.FilterSettings);
            }
            else
            {
                analyzer = AnalyzerFactory.GetAnalyzer(this.manager.FilterSettings);
            }
        }

        /// <summary>
        /// 一時停止する
        /// </summary>
        public void Suspend()
        {
            CloseConnection();

            activity = UrlEntry2.ActivityState.Idle;
            this.State = UrlEntry2.StateFlags.Suspended;

            return;
        }

        /// <summary>
        /// 通常可動ファイルに戻す
        /// </summary>
        public void Resume()
        {
            CloseConnection();

            activity = UrlEntry2.ActivityState.Idle;
            this.State = UrlEntry2.StateFlags.Hold;
        }

        
        /// <summary>
        /// 設定情報を開放する
        /// </summary>
        private void DetachConnection()
        {
            this.connection.ErrorOccurred -= new EventHandler(this.Connection_Error);
            this.connection.ResponseReceived -= new HttpConnection.ResponseHandler(Connection_ResponseReceived);
            this.connection.ProgressChanged -= new HttpConnection.ProgressHandler(Connection_ProgressChanged);
            this.connection.DataReceived -= new HttpConnection.DataHandler(Connection_DataReceived);
            this.connection.Finished -= new EventHandler(this.Connection_Finished);
            this.connection.Cancelled -= new System.EventHandler(this.Connection_Cancelled);
        }


        /// <summary>
        /// 接続を中止する
        /// </summary>
        public void Stop()
        {
            if (connection != null)
            {
                connection.Abort();
            }
        }


        /// <summary>
        /// 親IDを取得 登録がない場合は""
        /// </summary>
        public string Key
        {
            get { return this.key; }
        }





        private void Connection_Error(object sender, EventArgs e)
        {
            status = ConnectStatus.Failed;
            activity = ActivityState.Stopped;
            this.State = StateFlags.Failed;


            OnChanged(EventArgs.Empty);
            Connection_Finished(sender, e);
        }


        private void Connection_Finished(object sender, EventArgs e)
        {
            if (Retry())
                return;
            this.finished = true;
            this.completedCount++;
            status = ConnectStatus.Failed;
            this.State = StateFlags.Finished;

            OnChanged(EventArgs.Empty);

            OnFinished(EventArgs.Empty);
            CloseConnection();
        }



        private void CloseConnection()
        {
            lock (this.syncRoot)
            {

                if (connection != null)
                {
                    System.Threading.Interlocked.Decrement(ref UrlEntry2.connectionCount);
                    this.DetachConnection();
                    connection = null;
                }
            }
        }



        #region Enum,Struct


        public enum ConnectStatus
        {
            /// <summary>
            /// 未接続状態
            /// </summary>
            Ready,
            /// <summary>
            /// 接続中
            /// </summary>
            Busy,
            /// <summary>
            /// 接続外
            /// </summary>
            Failed,
        }


        [Flags]
        public enum StateFlags
        {
            None = 0x00,

            Hold = 0x10,

            Suspended = 0x20,

            Queued = 0x40,

            Failed = 0x80,

            Skipped = 0x100,

            Limited = 0x200,

            Throttled = 0x400,

            Finished = 0x800,


            AllStates = 0x9F0,

            Active = Suspended,
            Paused = Queued,
            Error = Skipped,
            Stopped = Limited,
            Removed = Throttled,
            Completed = Finished,
            Deleted = Limited,
        }

        public enum ActivityState
        {
            Idle,

            Stopped,
            Loading,
            Saving,
            Waiting,
            Finished = Stopped,
        }



        /// <summary>
        /// URL解析をするかどうか
        /// </summary>
        public enum FetchMode
        {
            /// <summary>
            /// 解析を行う
            /// </summary>
            Auto,
            /// <summary>
            /// 解析を行わない
            /// </summary>
            Manual,
            /// <summary>
            /// 解析を行う(未取得項目情報を追加を行う 未取得URLの設定を行う)
            /// </summary>
            Fixed,
        }


        public enum RootKind
        {
            Child,
            Root,
        }

        public enum ContentKind
        {
            /// <summary>
            /// 任意のページを読み込む
            /// </summary>
            Page,
            /// <summary>
            /// 無視 dynamic,(cgi,etc)
            /// </summary>
            Binary,
            Unknown,
        }
        #endregion
    }
}
