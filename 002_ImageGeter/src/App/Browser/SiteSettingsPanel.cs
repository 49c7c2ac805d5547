using System;
using System.IO;
using System.Windows.Forms;
using App.Settings;
using Core;
using Model;
using Views;

namespace App.Browser {
    partial class SiteSettingsPanel : SettingsForm {
        /// <summary>
        /// サイトの設定を読み込んで開きます。OKでサイトの設定に書き戻し、DownLoadSetting.iniに保存します。
        /// </summary>
        public SiteSettingsPanel(FolderNode node) {
            InitializeComponent();
            InitializeBindings();
            _folderNode = node;
            _downloadSettings = node.Settings.Data;
            projNameTxb.Text = _downloadSettings.Name;
            refererTxb.Text = _downloadSettings.DefaultReferer;
            _googleAnalyzer = _downloadSettings.GoogleAnalyzer;
            _yahooAnalyzer = _downloadSettings.YahooAnalyzer;
            _settingsBinder.Bind(_downloadSettings);
            _proxyBinder.Bind(_downloadSettings.ProxySettings);
            authorizationList.Authorizations = _downloadSettings.Authorizations;
            FindConditions conditions = new FindConditions();
            conditions.CopyFrom(_downloadSettings.FindSettings);
            findConditionEditor.Conditions = conditions;
            foreach (CheckBox box in parentBoxes) {
                box.Visible = !node.IsRoot;
                ApplyParentSetting(box);
            }
            _siteUrls = _downloadSettings.SiteUrl;
        }

        protected override void OnApplied(EventArgs e) {
            _settingsBinder.Load(_downloadSettings);
            _proxyBinder.Load(_downloadSettings.ProxySettings);
            foreach (Scheduling.AuthorizationEntry entry in _downloadSettings.Authorizations.Items) {
                _downloadSettings.Authorizations.RemoveRequest(entry);
            }
            _downloadSettings.Authorizations.Add(authorizationList.Authorizations);
            _downloadSettings.FindSettings.CopyFrom(findConditionEditor.Conditions);
            _downloadSettings.DefaultReferer = refererTxb.Text;
            _downloadSettings.GoogleAnalyzer = _googleAnalyzer;
            _downloadSettings.YahooAnalyzer = _yahooAnalyzer;
            _siteUrls = _downloadSettings.SiteUrl;
            String name = AppPaths.SanitizeFileName(projNameTxb.Text);
            if (!_folderNode.IsRoot && name.Length != 0 && name != _folderNode.Directory.Name && !FolderNode.Exists(name)) {
                _folderNode.Rename(name);
                _downloadSettings.Name = name;
            }
            _folderNode.Settings.Save();
            base.OnApplied(e);
        }

        /// <summary>
        /// 「親の設定を使う」がチェックされている間、同じグループの項目を使えなくします。
        /// </summary>
        private void ApplyParentSetting(CheckBox box) {
            foreach (Control control in box.Parent.Controls) {
                if (control != box) control.Enabled = !box.Checked;
            }
        }

        /// <summary>
        /// 保存先のフォルダが絶対パスとして使えるかを調べます。
        /// </summary>
        private Boolean CheckSavePath() {
            String path = _ancestorFolderTxb.Text;
            try {
                if (path.Length != 0 && Path.IsPathRooted(path) && Path.GetFullPath(path).Length != 0) return true;
            } catch (ArgumentException) {
            } catch (NotSupportedException) {
            } catch (PathTooLongException) {
            }
            MessageBox.Show("保存先のフォルダの記述が不適切です。\r\n「" + path + "」", "入力エラー");
            return false;
        }

        /// <summary>
        /// プリセットの値をコントロールに設定します。
        /// </summary>
        private void preset_SelectPreset(Object sender, PresetPanel.PresetEventArgs e) {
            if (e.Title != null) projNameTxb.Text = e.Title;
            siteUrlList.Strings = e.Urls;
            _listEdited = true;
            _internalPageMaxLinkNum.Value = e.SearchDepth;
            outsideAnalisys_MaxLinkNum.Value = e.ConnectionCount;
            NoPageLink.Checked = !e.AllowPageLink;
            FrameIsInSite.Checked = e.AllowFrameLink;
            ErrorReTry_Limit.Value = e.ErrorRetryCount;
            _FileSizeLower.Value = e.MinDataSize / 1024;
            _FileSizeUpper.Value = e.MaxDataSize / 1024;
            SelectCancelBanner.Checked = e.BannerCancel;
            _CancelBannerLowerwRatio.Value = (Decimal)e.BannerRatio;
            Save_DateFolder.Checked = e.DateOnSaveFolder;
            limitsFileSpinner_width.Value = e.MinSize.Width;
            limitsFileSpinner_height.Value = e.MinSize.Height;
            _NoDownLoadUrl.Strings = e.SiteFilters;
            FindConditions conditions = new FindConditions();
            conditions.Entries = new ParserBase[] { ParserBase.Create(String.Join(";", e.ExtensionFilters), FilterKind.Exact) };
            findConditionEditor.Conditions = conditions;
            _googleAnalyzer = sender is GooglePresetPanel;
            _yahooAnalyzer = sender is YahooPresetPanel;
            foreach (CheckBox box in new CheckBox[] { usesParentLinkCount, usesParentLinkCancelChar, usesParentSaveFile, usesParentSaveImage, usesParentSaveFolder }) {
                box.Checked = false;
            }
        }
    }
}
