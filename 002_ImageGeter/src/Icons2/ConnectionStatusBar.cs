/*
 * A status bar that shows a message panel, six job-count panels with icons, and optional speed and
 * memory panels, and keeps a rolling load level. InitializePanels builds the panels and must run
 * before UpdateCounts or SetStatusText, which both use the panel fields. Each UpdateCounts call
 * writes padded numbers into the panels and pushes one sample into a ten-slot history.
 * CurrentLevel is derived from how many of those ten samples are Busy or Overloaded.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Models;
using Throughput;

namespace Icons2
{
    /// <summary>
    /// ジョブアイコン付きステータスバーです。
    /// </summary>
    class ConnectionStatusBar : StatusBar
    {        
        #region フィールド

        /// <summary>
        /// メッセージ表示領域のパネル。
        /// </summary>
        StatusBarPanel _messagePanel;
        
        /// <summary>
        /// 実行待ちジョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _waitingPanel;
        
        /// <summary>
        /// ダウンロード中ジョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _connectingPanel;

        /// <summary>
        /// 解析待ちジョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _analyzingPanel;

        /// <summary>
        /// ダウンロード済ジョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _downloadedPanel;

        /// <summary>
        /// 保存済ジョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _savedPanel;

        /// <summary>
        /// エラージョブ数を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _errorPanel;

        /// <summary>
        /// ダウンロード速度を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _speedPanel;

        /// <summary>
        /// メモリ使用量を表すステータスバーパネル。
        /// </summary>
        LabeledStatusPanel _memoryPanel;

        /// <summary>
        /// 直近の混雑度の履歴。
        /// </summary>
        readonly LoadLevel[] _history;

        /// <summary>
        /// 異常が続いている度合い。
        /// </summary>
        LoadLevel _level;

        #endregion

        #region プロパティ

        /// <summary>
        /// 異常が続いている度合いを取得します。
        /// </summary>
        public LoadLevel CurrentLevel { get { return _level; } }

        #endregion

        #region 列挙

        /// <summary>
        /// 異常が続いている度合が低い、中ぐらい、高い、のいずれかを示す列挙子です。
        /// </summary>
        public enum LoadLevel
        {
            /// <summary>
            /// Normal is the enum's default value, so a fresh history array reads as all Normal.
            /// </summary>
            Normal,
            Busy,
            Overloaded
        }

        #endregion

        /// <summary>
        /// <see cref="ConnectionStatusBar"/>クラスのインスタンスを初期化します。
        /// </summary>
        public ConnectionStatusBar()
        {
            // ShowPanels makes the StatusBar draw its Panels collection instead of a single text.
            ShowPanels = true;
            // The ten most recent load samples, oldest at index 0.
            _history = new LoadLevel[10];
        }

        #region メソッド

        /// <summary>
        /// パネルを初期化します。
        /// </summary>
        /// <param name="showMessage">メッセージ表示用のパネルを出力する場合は true。</param>
        /// <param name="withPrefix">ジョブ状況表示用のパネルを接頭詞付きで出力する場合は true。</param>
        /// <param name="showSpeed">ダウンロード速度表示用のパネルを出力する場合は true。</param>
        /// <param name="showMemory">メモリ使用量表示用のパネルを出力する場合は true。</param>
        public void InitializePanels(bool showMessage, bool withPrefix, bool showSpeed, bool showMemory)
        {
            // パネル生成
            Font = new Font("ＭＳ ゴシック", 9, FontStyle.Bold, GraphicsUnit.Point, 128);

            // Both branches create a spring panel that takes up the leftover width. Without
            // showMessage, that panel becomes a fixed, right-aligned, borderless label instead of
            // a message area.
            if (showMessage)
            {
                _messagePanel = new StatusBarPanel();
                _messagePanel.AutoSize = StatusBarPanelAutoSize.Spring;
            }
            else
            {
                _messagePanel = new StatusBarPanel();
                _messagePanel.Alignment = HorizontalAlignment.Right;
                _messagePanel.AutoSize = StatusBarPanelAutoSize.Spring;
                _messagePanel.BorderStyle = StatusBarPanelBorderStyle.None;
                _messagePanel.Text = "全体";
            }
            Panels.Add(_messagePanel);

            // The wider setting leaves room for the prefix label in front of each number.
            int width;
            if (withPrefix)
                width = 110;
            else
                width = 65;

            _waitingPanel = new LabeledStatusPanel("実行待:", withPrefix, width, IconCatalog.StatusIcon.Queue);
            _connectingPanel = new LabeledStatusPanel("接続　:", withPrefix, width, IconCatalog.StatusIcon.SiteConnect);
            _downloadedPanel = new LabeledStatusPanel("取得済:", withPrefix, width, IconCatalog.StatusIcon.Data);
            _savedPanel = new LabeledStatusPanel("保存　:", withPrefix, width, IconCatalog.StatusIcon.Target);
            _errorPanel = new LabeledStatusPanel("エラー:", withPrefix, width, IconCatalog.StatusIcon.Error);
            _analyzingPanel = new LabeledStatusPanel("解析待:", withPrefix, width, IconCatalog.StatusIcon.Check);

            // The order given to AddRange sets the left-to-right display order, which differs from
            // the order in which the panels were created.
            Panels.AddRange(new StatusBarPanel[] { _waitingPanel, _connectingPanel, _analyzingPanel, _downloadedPanel, _savedPanel, _errorPanel });

            if (showSpeed)
            {
                _speedPanel = new LabeledStatusPanel("速度:", withPrefix, 125, IconCatalog.StatusIcon.Connecting);
                Panels.Add(_speedPanel);
            }

            // The speed and memory panel fields stay null unless requested, and UpdateCounts
            // checks them for null.
            if (showMemory)
            {
                _memoryPanel = new LabeledStatusPanel("ﾒﾓﾘ:", withPrefix, 120, IconCatalog.StatusIcon.Memory);
                Panels.Add(_memoryPanel);
            }

            // A freshly constructed QueueCounts fills every panel at once so none starts blank.
            // This call also records one sample in the load history.
            UpdateCounts(new DownloadManager.QueueCounts());
        }

        /// <summary>
        /// パネルの表示内容を更新します。
        /// </summary>
        /// <param name="counts">表示する値を持った構造体。</param>
        public void UpdateCounts(DownloadManager.QueueCounts counts)
        {
            // ステータスパネル更新
            _waitingPanel.DisplayValue = (counts.Active + counts.Waiting).ToString().PadLeft(5);
            _connectingPanel.DisplayValue = (counts.Failed + counts.Paused).ToString().PadLeft(5);
            _downloadedPanel.DisplayValue = counts.Stopped.ToString().PadLeft(5);
            _savedPanel.DisplayValue = counts.Removed.ToString().PadLeft(5);
            _errorPanel.DisplayValue = counts.Completed.ToString().PadLeft(5);
            _analyzingPanel.DisplayValue = counts.Analyzing.ToString().PadLeft(5);
            // CurrentSpeed is in bytes per second. Multiplying by 8 gives bits, and two divisions
            // by 1024 give Mbps. Example: 262144 B/s gives 2097152 bits, which is 2.0, shown as "
            // 2.0Mbps".
            if (_speedPanel != null) _speedPanel.DisplayValue = (SpeedMeter.Instance.CurrentSpeed * 8 / 1024f / 1024f).ToString("0.0").PadLeft(5) + "Mbps";
            // GetTotalMemory(false) reads the managed heap size without forcing a collection.
            // Example: 52428800 bytes is shown as "  50.0MB".
            if (_memoryPanel != null) _memoryPanel.DisplayValue = (GC.GetTotalMemory(false) / 1024f / 1024f).ToString("0.0").PadLeft(6) + "MB";

            // CurrentLevel の値を設定
            UpdateLevel(counts.Analyzing);
        }

        /// <summary>
        /// 混雑度の履歴を更新し、<see cref="CurrentLevel"/> を再評価します。
        /// </summary>
        /// <param name="analyzing">解析待ちジョブ数。</param>
        void UpdateLevel(int analyzing)
        {
            // 書き換え前の行数確認
            int busyCount = 0;
            // The loop shifts entries 1 to 9 one slot toward index 0 and counts them as it goes.
            // The counts therefore cover the nine samples that survive, and the oldest one, at
            // index 0, is dropped without being counted.
            int overloadedCount = 0;
            for (int index = 1; index < _history.Length; ++index)
            {
                _history[index - 1] = _history[index];
                switch (_history[index])
                {
                    case LoadLevel.Busy: ++busyCount; break;
                    case LoadLevel.Overloaded: ++overloadedCount; break;
                }
            }

            // 書き換え
            _history[_history.Length - 1] = LoadLevel.Normal;
            if (analyzing < 5) { _history[_history.Length - 1] = LoadLevel.Busy; ++busyCount; };
            // The Overloaded test runs after the Busy test and overwrites the slot, so the slot
            // ends up holding a single level. When both conditions hold, both counters are still
            // incremented. AnalyzeQueueLimit / 2 uses integer division: with a limit of 100, 51 or
            // more waiting analyses count as Overloaded.
            if (Core.AppContext.Settings.AnalyzeQueueLimit / 2 < analyzing) { _history[_history.Length - 1] = LoadLevel.Overloaded; ++overloadedCount; };

            // 更新
            _level = LoadLevel.Normal;
            // A level needs more than 7 samples, that is, at least 8 of the 10. Overloaded is
            // checked last and wins when both counts reach 8. Example: 8 Overloaded samples among
            // the last ten give Overloaded whatever busyCount is.
            if (7 < busyCount) { _level = LoadLevel.Busy; }
            if (7 < overloadedCount) { _level = LoadLevel.Overloaded; }
        }

        /// <summary>
        /// ステータスバーに表示するテキストを設定します。
        /// </summary>
        /// <param name="text">設定するテキスト。</param>
        public void SetStatusText(string text)
        {
            // Replaces the fixed label that InitializePanels sets when showMessage is false.
            _messagePanel.Text = text;
        }

        #endregion
        
        #region 構造体

        /// <summary>
        /// 状態に応じてアイコンとテキストを切り替える機能を追加したパネルです。
        /// </summary>
        class LabeledStatusPanel : StatusBarPanel
        {
            /// <summary>
            /// Text shown in front of the value when _usePrefix is true.
            /// </summary>
            string _prefix;
            bool _usePrefix;

            /// <summary>
            /// 表示する値を設定します。テキストが変わった場合にだけ <see cref="StatusBarPanel.Text"/> を更新します。
            /// </summary>
            public string DisplayValue
            {
                set
                {
                    if (_usePrefix)
                    {
                        // The comparison includes the prefix, so an unchanged value leaves Text
                        // untouched.
                        if (Text != _prefix + value)
                            Text = _prefix + value;
                    }
                    else
                    {
                        if (Text != value)
                            Text = value;
                    }
                }
            }

            public LabeledStatusPanel(string prefix, bool usePrefix, int width, IconCatalog.StatusIcon icon)
            {
                // BeginInit and EndInit bracket the Width and Icon assignments as one
                // initialisation.
                BeginInit();

                Width = width;
                // Converts the catalog image into an icon handle, which requires that image to be
                // a Bitmap for the cast.
                Icon = Icon.FromHandle(((Bitmap)IconCatalog.GetImage(icon)).GetHicon());

                EndInit();

                _prefix = prefix;
                _usePrefix = usePrefix;
            }
        }

        #endregion
    }
}
