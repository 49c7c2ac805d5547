using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Authorization;
using App.Controls;
using App.Settings;
using Views;
using Views2;

namespace App.Browser {
    partial class SiteSettingsPanel : SettingsForm {
        private CheckBox[] parentBoxes;

        private static T Put<T>(Control parent, T control, String name, Int32 x, Int32 y, Int32 width, Int32 height, String text) where T : Control {
            if (name != null) control.Name = name;
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            if (text != null) control.Text = text;
            parent.Controls.Add(control);
            return control;
        }

        private static void Caption(Control parent, String text, Int32 x, Int32 y, Int32 width) {
            Put(parent, new Label(), null, x, y + 2, width, 20, text).TextAlign = ContentAlignment.MiddleLeft;
        }

        private static NumericUpDown Number(Control parent, NumericUpDown control, String name, Int32 x, Int32 y, Decimal max) {
            control.Maximum = max;
            return Put(parent, control, name, x, y, 80, 20, null);
        }

        /// <summary>「親の設定を使う」ボックスを持つグループ</summary>
        private GroupBox Group(Control page, String title, CheckBox parentBox, String name, Int32 y, Int32 height) {
            GroupBox group = Put(page, new GroupBox(), null, 0, y, 552, height, title);
            group.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            if (parentBox != null) {
                Put(group, parentBox, name, 392, 14, 152, 20, "親の設定を使う").CheckedChanged += new EventHandler(ParentSetting_CheckedChanged);
            }
            return group;
        }

        private PagePanel Page(SettingPage page, PagePanel panel, String key, String title) {
            page.Title = title;
            page.Page = panel;
            panel.PageKey = key;
            panel.Name = key;
            Controls.Add(panel);
            return panel;
        }

        private void InitializeComponent() {
            components = new Container();
            ClientSize = new Size(792, 600);
            projNameTxb = new TextBox(); siteUrlList = new StringListControl(); refererTxb = new TextBox();
            googlePresetPanel = new GooglePresetPanel(); yahooPresetPanel = new YahooPresetPanel(); browserPresetPanel = new BrowserPresetPanel();
            usesParentLinkCount = new CheckBox(); _internalPageMaxLinkNum = new NumericUpDown(); outsideAnalisys_MaxLinkNum = new NumericUpDown();
            NoPageLink = new CheckBox(); FrameIsInSite = new CheckBox(); SearchUrlInText = new CheckBox(); BaseAnalysys = new CheckBox();
            ErrorReTry_Limit = new NumericUpDown(); usesParentLinkCancelChar = new CheckBox(); _NoDownLoadUrl = new StringListControl();
            usesParentSaveFile = new CheckBox(); findConditionEditor = new FindConditionEditor(); _FileSizeLower = new NumericUpDown(); _FileSizeUpper = new NumericUpDown();
            usesParentSaveImage = new CheckBox(); SelectCancelBanner = new CheckBox(); _CancelBannerLowerwRatio = new NumericUpDown();
            limitsFileSize = new CheckBox(); limitsFileSpinner_width = new NumericUpDown(); limitsFileSpinner_height = new NumericUpDown();
            usesParentSaveFolder = new CheckBox(); _ancestorFolderTxb = new TextBox(); _ancestorFolderButton = new Button(); Save_PathPtn = new CheckDataList();
            FolderPreservationTypeRadio0 = new RadioButton(); FolderPreservationTypeRadio1 = new RadioButton(); FolderPreservationTypeRadio2 = new RadioButton();
            usesParentSaveName = new CheckBox(); FileNamePreservationTypeRadio0 = new RadioButton(); FileNamePreservationTypeRadio1 = new RadioButton(); XChangingStrTextBox = new TextBox();
            FileUpdateTypeRadio_Renzoku = new RadioButton(); FileUpdateTypeRadio_Abort = new RadioButton(); FileUpdateTypeRadio_Override = new RadioButton();
            usesParentAutoStart = new CheckBox(); AutoStartChecker = new CheckBox(); AutoStartList = new TimeSpanListControl(); AutoStartInitChecker = new CheckBox();
            usesParentComplete = new CheckBox(); SoundChecker = new CheckBox(); SoundFilePath = new TextBox(); SoundFileButton = new Button();
            usesParentConnectionLimiter2 = new CheckBox(); next_connection_time = new NumericUpDown(); usesParentProxy = new CheckBox();
            ProxyRadio_None = new RadioButton(); ProxyRadio_Custom = new RadioButton(); ProxyRadio_List = new RadioButton(); proxyHostTxb = new TextBox(); ConnectFrequency = new TrackBar();
            usesParentAuthorizations = new CheckBox(); authorizationList = new AuthorizationListControl();
            statisticsPage = new SettingPage(); settingPage1 = new SettingPage(); settingPage2 = new SettingPage(); settingPage3 = new SettingPage();
            settingPage4 = new SettingPage(); settingPage5 = new SettingPage(); settingPage6 = new SettingPage();
            statisticsPagePanel = new PagePanel(); pagePanel2 = new PagePanel(); pagePanel3 = new PagePanel();
            Save_DateFolder = new CheckDataList.CheckDataItem("1", "日付", true);
            Save_ExtFolder = new CheckDataList.CheckDataItem("2", "拡張子", false);
            Save_TitleFolder = new CheckDataList.CheckDataItem("3", "ページのタイトル", false);
            Save_UrlFolder = new CheckDataList.CheckDataItem("0", "URLのフォルダ (保存方法で指定)", false, true);
            SuspendLayout();

            // サイト
            PagePanel page = Page(settingPage1, new PagePanel(), "Site", "サイト");
            Caption(page, "サイト名", 0, 2, 80);
            Put(page, projNameTxb, "projNameTxb", 88, 2, 300, 20, null);
            Put(page, siteUrlList, "siteUrlList", 0, 30, 552, 150, null).Controls["_ControlLabel"].Text = "巡回するURL";
            siteUrlList.DialogTitle = "巡回するURL";
            siteUrlList.DialogLabel = "URLを入力してください";
            siteUrlList.ValuesChanged += new StringListControl.StringListEventHandler(siteUrlList_ValuesChanged);
            Caption(page, "リファラ", 0, 186, 80);
            Put(page, refererTxb, "refererTxb", 88, 186, 460, 20, null);
            Caption(page, "プリセット", 0, 216, 160);
            Int32 y = 240;
            foreach (PresetPanel preset in new PresetPanel[] { googlePresetPanel, yahooPresetPanel, browserPresetPanel }) {
                Put(page, preset, preset.GetType().Name, 0, y, 552, 36, null).SelectPreset += new PresetPanel.SelectPresetHandler(preset_SelectPreset);
                y += 40;
            }

            // リンク
            page = Page(settingPage2, new PagePanel(), "Link", "リンク");
            GroupBox group = Group(page, "リンクのたどり方", usesParentLinkCount, "usesParentLinkCount", 0, 148);
            Caption(group, "サイト内でたどるリンクの深さ", 8, 38, 220);
            Number(group, _internalPageMaxLinkNum, "_internalPageMaxLinkNum", 236, 40, 100);
            Caption(group, "サイトの外へたどるリンクの数", 8, 64, 220);
            Number(group, outsideAnalisys_MaxLinkNum, "outsideAnalisys_MaxLinkNum", 236, 66, 100);
            Put(group, NoPageLink, "NoPageLink", 8, 94, 264, 20, "ページ内のリンクをたどらない");
            Put(group, FrameIsInSite, "FrameIsInSite", 8, 118, 264, 20, "フレームのページをサイト内とする");
            Put(group, SearchUrlInText, "SearchUrlInText", 280, 94, 264, 20, "テキスト中のURLを探す");
            Put(group, BaseAnalysys, "BaseAnalysys", 280, 118, 264, 20, "BASEタグを解析する");
            Caption(page, "エラーのときに繰り返す回数", 8, 154, 220);
            Number(page, ErrorReTry_Limit, "ErrorReTry_Limit", 236, 156, 100);
            group = Group(page, "除外する文字列 (URLに含むと取得しない)", usesParentLinkCancelChar, "usesParentLinkCancelChar", 184, 170);
            Put(group, _NoDownLoadUrl, "_NoDownLoadUrl", 8, 36, 536, 126, null).DialogTitle = "除外する文字列";
            _NoDownLoadUrl.DialogLabel = "文字列を入力してください";

            // 保存ファイル
            page = Page(settingPage3, new PagePanel(), "SaveFile", "保存ファイル");
            group = Group(page, "保存するファイル", usesParentSaveFile, "usesParentSaveFile", 0, 276);
            Put(group, findConditionEditor, "findConditionEditor", 8, 36, 456, 208, null);
            Caption(group, "最小 (KB)", 8, 246, 80);
            Number(group, _FileSizeLower, "_FileSizeLower", 92, 248, 10485760);
            Caption(group, "最大 (KB)", 200, 246, 80);
            Number(group, _FileSizeUpper, "_FileSizeUpper", 284, 248, 10485760);
            group = Group(page, "画像の条件", usesParentSaveImage, "usesParentSaveImage", 282, 100);
            Put(group, SelectCancelBanner, "SelectCancelBanner", 8, 40, 264, 20, "縦横の比がこれ以上のバナーを除く");
            Number(group, _CancelBannerLowerwRatio, "_CancelBannerLowerwRatio", 280, 40, 100).DecimalPlaces = 1;
            _CancelBannerLowerwRatio.Increment = 0.5m;
            Put(group, limitsFileSize, "limitsFileSize", 8, 68, 264, 20, "これより小さい画像を除く (幅×高さ)");
            Number(group, limitsFileSpinner_width, "limitsFileSpinner_width", 280, 68, 10000);
            Caption(group, "×", 362, 66, 16);
            Number(group, limitsFileSpinner_height, "limitsFileSpinner_height", 380, 68, 10000);

            // 保存先
            page = Page(settingPage4, new PagePanel(), "SaveFolder", "保存先");
            group = Group(page, "保存フォルダ", usesParentSaveFolder, "usesParentSaveFolder", 0, 252);
            Caption(group, "保存先", 8, 38, 60);
            Put(group, _ancestorFolderTxb, "_ancestorFolderTxb", 72, 40, 380, 20, null).Leave += new EventHandler(_ancestorFolderTxb_Leave);
            Put(group, _ancestorFolderButton, "_ancestorFolderButton", 460, 38, 84, 24, "参照...").Click += new EventHandler(_ancestorFolderButton_Click);
            Put(group, Save_PathPtn, "Save_PathPtn", 8, 64, 536, 132, null).Title = "フォルダの構成 (上から順に作ります)";
            Save_PathPtn.AddItems(Save_DateFolder, Save_ExtFolder, Save_TitleFolder, Save_UrlFolder);
            Panel radios = Put(group, new Panel(), null, 8, 200, 536, 46, null);
            Put(radios, FolderPreservationTypeRadio0, "FolderPreservationTypeRadio0", 0, 0, 264, 20, "保存フォルダ/ファイル");
            Put(radios, FolderPreservationTypeRadio1, "FolderPreservationTypeRadio1", 0, 22, 264, 20, "保存フォルダ/URLのフォルダ/ファイル");
            Put(radios, FolderPreservationTypeRadio2, "FolderPreservationTypeRadio2", 272, 0, 264, 20, "URLをそのままファイル名にする");
            group = Group(page, "ファイル名", usesParentSaveName, "usesParentSaveName", 258, 146);
            radios = Put(group, new Panel(), null, 8, 38, 536, 22, null);
            Put(radios, FileNamePreservationTypeRadio1, "FileNamePreservationTypeRadio1", 0, 0, 264, 20, "URLのファイル名");
            Put(radios, FileNamePreservationTypeRadio0, "FileNamePreservationTypeRadio0", 272, 0, 264, 20, "ページのタイトル");
            Caption(group, "使えない文字の置き換え", 8, 62, 180);
            Put(group, XChangingStrTextBox, "XChangingStrTextBox", 192, 64, 60, 20, null);
            Caption(group, "同じ名前のファイルがあるとき", 8, 88, 260);
            radios = Put(group, new Panel(), null, 8, 114, 536, 22, null);
            Put(radios, FileUpdateTypeRadio_Renzoku, "FileUpdateTypeRadio_Renzoku", 0, 0, 176, 20, "連番を付けて保存");
            Put(radios, FileUpdateTypeRadio_Abort, "FileUpdateTypeRadio_Abort", 180, 0, 176, 20, "保存しない");
            Put(radios, FileUpdateTypeRadio_Override, "FileUpdateTypeRadio_Override", 360, 0, 176, 20, "上書きする");

            // 自動実行
            page = Page(settingPage5, pagePanel2, "AutoStart", "自動実行");
            group = Group(page, "自動実行", usesParentAutoStart, "usesParentAutoStart", 0, 236);
            Put(group, AutoStartChecker, "AutoStartChecker", 8, 38, 300, 20, "起動したときに開始する");
            Put(group, AutoStartList, "AutoStartList", 8, 62, 536, 140, null).Controls["_ControlLabel"].Text = "開始する時刻";
            Put(group, AutoStartInitChecker, "AutoStartInitChecker", 8, 208, 400, 20, "開始するときにURL一覧を初期化する");
            group = Group(page, "完了したとき", usesParentComplete, "usesParentComplete", 242, 100);
            Put(group, SoundChecker, "SoundChecker", 8, 38, 300, 20, "音を鳴らす");
            Put(group, SoundFilePath, "SoundFilePath", 8, 66, 440, 20, null);
            Put(group, SoundFileButton, "SoundFileButton", 456, 64, 84, 24, "参照...").Click += new EventHandler(SoundFileButton_Click);

            // 接続
            page = Page(settingPage6, pagePanel3, "Connection", "接続");
            group = Group(page, "接続の間隔", usesParentConnectionLimiter2, "usesParentConnectionLimiter2", 0, 70);
            Caption(group, "次の接続までの待ち時間 (秒)", 8, 38, 220);
            Number(group, next_connection_time, "next_connection_time", 236, 40, 3600);
            group = Group(page, "プロキシ", usesParentProxy, "usesParentProxy", 76, 130);
            radios = Put(group, new Panel(), null, 8, 38, 536, 22, null);
            Put(radios, ProxyRadio_None, "ProxyRadio_None", 0, 0, 120, 20, "使わない");
            Put(radios, ProxyRadio_Custom, "ProxyRadio_Custom", 124, 0, 120, 20, "指定する");
            Put(radios, ProxyRadio_List, "ProxyRadio_List", 248, 0, 288, 20, "一覧ファイル (Proxy.txt) から順に使う");
            Caption(group, "ホスト:ポート", 8, 62, 120);
            Put(group, proxyHostTxb, "proxyHostTxb", 132, 64, 300, 20, null);
            Caption(group, "切り替えるまでの接続数", 8, 92, 180);
            Put(group, ConnectFrequency, "ConnectFrequency", 192, 90, 352, 32, null).Maximum = 1000;
            ConnectFrequency.Minimum = 1;
            ConnectFrequency.TickFrequency = 100;
            group = Group(page, "認証", usesParentAuthorizations, "usesParentAuthorizations", 212, 196);
            Put(group, authorizationList, "authorizationList", 8, 36, 536, 152, null).Controls["_ControlLabel"].Text = "認証情報";

            // 統計
            Page(statisticsPage, statisticsPagePanel, "Statistics", "統計");
            statisticsPage.Enabled = false;

            settingPage3.Children = new SettingPage[] { settingPage4 };
            parentBoxes = new CheckBox[] { usesParentLinkCount, usesParentLinkCancelChar, usesParentSaveFile, usesParentSaveImage, usesParentSaveFolder, usesParentSaveName, usesParentAutoStart, usesParentComplete, usesParentConnectionLimiter2, usesParentProxy, usesParentAuthorizations };
            Applying += new CancelEventHandler(SiteSettingsPanel_Applying);
            Applied += new EventHandler(SiteSettingsPanel_Applied);
            Name = "SiteSettingsPanel";
            Text = "サイトの設定";
            ResumeLayout(false);
        }
    }
}
