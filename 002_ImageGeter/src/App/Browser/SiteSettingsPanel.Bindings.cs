using System;
using System.Windows.Forms;
using App.Settings;
using Filtering2;
using Model;
using Settings3;
using Tabs;

namespace App.Browser {
    partial class SiteSettingsPanel : SettingsForm {
        /// <summary>
        /// 設定項目とコントロールの対応付け
        /// </summary>
        private void InitializeBindings() {
            this.dataGridSettings_SiteUrl_r1a = new SettingsBinder2(typeof(DownloadSettings));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.StringArrayBinding("SiteUrl", allwaysPboss));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int32>("OutSiteCount", outsideAnalisys_MaxLinkNum), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int32>("LinkCount", _internalPageMaxLinkNum), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("NoPageLink", _NoDownLoadURLState), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("FrameTagIsInSite", FrameIsInSite), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("SearchForUrlInText", SearchUrlInText), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("BaseTagAnalysis", BaseAnalysys), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int32>("ErrorRetryCount", ErrorReTry_Limit));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.StringArrayBinding("NoDownLoadStrings", _NoDownLoadUrl));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int64>("DataSizeMinValue", _FileSizeLower, 1024), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int64>("DataSizeMaxValue", _FileSizeUpper, 1024), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("BannerCancel", SelectCancelBanner), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Single>("BannerRaito", _CancelBannerLowerwRatio), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("MinSizeCancel", limitsFileSize), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericRangeBinding("MinSize", limitsFileSpinner_width, limitsFileSpinner_height), true);
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.TextBoxBinding("SavePathBase", _ancestorFolderTxb));
            this.dataGridSettings_SiteUrl_r1a.Add(new SaveFolderBinding("DateOnSaveFolder", Save_DateFolder));
            this.dataGridSettings_SiteUrl_r1a.Add(new SaveFolderBinding("ExtensionOnSaveFolder", Save_ExtFolder));
            this.dataGridSettings_SiteUrl_r1a.Add(new SaveFolderBinding("PageTitleOnSaveFolder", UniTitle));

            //enum
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.RadioGroupBinding<LayoutKind>("FolderPreservationType", new RadioButton[] { this.FolderPreservationTypeRadio0, FolderPreservationTypeRadio1, FolderPreservationTypeRadio2 },
                                                     new LayoutKind[] { LayoutKind.SaveFolderFile, LayoutKind.SaveFolderUrlFolderFile, LayoutKind.LiteralDelivery }));

            this.dataGridSettings_SiteUrl_r1a.Add(new SavePathPatternBinding("SavePathPatternType", Save_PathPtn));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.RadioGroupBinding<OrientationKind>("FileNamePreservationType", new RadioButton[] { this.FileNamePreservationTypeRadio1, FileNamePreservationTypeRadio0 },
                                                     new OrientationKind[] { OrientationKind.UseWebTitle, OrientationKind.UsePageTitle }));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.RadioGroupBinding<ScanMode>("FileUpdateType", new RadioButton[] { FileUpdateTypeRadio_Renzoku, FileUpdateTypeRadio_Abort, FileUpdateTypeRadio_Override },
                                                     new ScanMode[] { ScanMode.AddSequential, ScanMode.NoSave, ScanMode.Overwrite }));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.TextBoxBinding("InvalidPathCharsExchange", XChangingStrTextBox));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("CompleteSound", SoundChecker));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.TextBoxBinding("CompleteSoundFile", SoundFilePath));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("BootAutoStart", AutoStartChecker));
            this.dataGridSettings_SiteUrl_r1a.Add(new TimeSpanListControl.TimeSpanArrayBinding("AutoStartTimeList", AutoStartList));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("AutoStartUrlReset", AutoStartInitChecker));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.NumericBinding<Int32>("NextConnectionTime", next_connection_time), true);

            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFile", files_is_parented));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_LinkCount", limits_is_valuate));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_LinkCancelChar", is_strboryr));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFile", files_is_parented));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFolder", files_is_folder));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveImage", files_is_image));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveName", setFile));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesPranetSetting_Authorizations", is_authres));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesPranetSetting_Proxy", is_proxys));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_Complete", complete));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_AutoStart", autos));
            this.dataGridSettings_SiteUrl_r1a.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_ConnectionLimiter2", UseConnectionLimiter2));

            //ProxySetting_r1a
            this.ProxySetting_r1a = new SettingsBinder2(typeof(ProxySettings));
            this.ProxySetting_r1a.Add(new SettingsBinder2.RadioGroupBinding<ImageFormat>("ProxySelect", new RadioButton[] { this.ProxyRader_ShortCut, ProxyRader_Custom, this.ProxyRader_IEPref }, new ImageFormat[] { ImageFormat.None, ImageFormat.Open, ImageFormat.List }));
            this.ProxySetting_r1a.Add(new SettingsBinder2.TextBoxBinding("ProxyHost", this.ProxyURlTB));
            this.ProxySetting_r1a.Add(new SettingsBinder2.TrackBarBinding("ProxyConnectFrequency", ConnectFrequency));
        }

        /// <summary>
        /// 統計パネルを追加する処理
        /// </summary>
        public void AddChildControl(StatisticsPanel panel) {
            DatasSettingData_CtxStrip.Enabled = true;
            dgwSettingData_layoutPanel.Controls.Add(panel);
            RefreshTree();
        }

        /// <summary>
        /// inputしたURLの正当性を調べて判断します
        /// </summary>
        private Boolean IsValidUrl(String s) {
            try {
                Uri tmpUri = new Uri(s);
                if (tmpUri.Scheme != Uri.UriSchemeHttp && tmpUri.Scheme != Uri.UriSchemeHttps) throw new UriFormatException();
            } catch (UriFormatException) {
                MessageBox.Show("URLの記述が不適切です。\r\n「" + s + "」\r\n先頭には 'http://' が必要です。", "入力エラー");
                return false;
            }
            return true;
        }
    }
}
