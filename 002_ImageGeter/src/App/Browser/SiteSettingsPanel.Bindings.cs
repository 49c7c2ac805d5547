/*
 * Ties the site settings form's controls to the settings values they edit, and holds two small
 * helpers the form uses. InitializeBindings fills two binders. _settingsBinder maps named
 * DownloadSettings values to controls, and _proxyBinder does the same for ProxySettings. Each Add
 * pairs a setting name with a binding that moves that value into and out of one control, item or
 * radio group. AddChildControl puts a statistics panel on its page. IsValidUrl checks one site URL
 * for the Applying handler and tells the user when it fails.
 */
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
            // Every name added to this binder refers to a value of DownloadSettings, the type the
            // binder is created for. The proxy values go into a separate binder further down.
            this._settingsBinder = new SettingsBinder2(typeof(DownloadSettings));
            this._settingsBinder.Add(new SettingsBinder2.StringArrayBinding("SiteUrl", siteUrlList));
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int32>("OutSiteCount", outsideAnalisys_MaxLinkNum), true);
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int32>("LinkCount", _internalPageMaxLinkNum), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("NoPageLink", NoPageLink), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("FrameTagIsInSite", FrameIsInSite), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("SearchForUrlInText", SearchUrlInText), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("BaseTagAnalysis", BaseAnalysys), true);
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int32>("ErrorRetryCount", ErrorReTry_Limit));
            this._settingsBinder.Add(new SettingsBinder2.StringArrayBinding("NoDownLoadStrings", _NoDownLoadUrl));
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int64>("DataSizeMinValue", _FileSizeLower, 1024), true);
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int64>("DataSizeMaxValue", _FileSizeUpper, 1024), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("BannerCancel", SelectCancelBanner), true);
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Single>("BannerRaito", _CancelBannerLowerwRatio), true);
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("MinSizeCancel", limitsFileSize), true);
            this._settingsBinder.Add(new SettingsBinder2.NumericRangeBinding("MinSize", limitsFileSpinner_width, limitsFileSpinner_height), true);
            this._settingsBinder.Add(new SettingsBinder2.TextBoxBinding("SavePathBase", _ancestorFolderTxb));
            // The three save-folder flags each bind to a single CheckDataItem rather than to a
            // control. SaveFolderBinding reads and writes that item's Checked value as a Boolean.
            this._settingsBinder.Add(new SaveFolderBinding("DateOnSaveFolder", Save_DateFolder));
            this._settingsBinder.Add(new SaveFolderBinding("ExtensionOnSaveFolder", Save_ExtFolder));
            this._settingsBinder.Add(new SaveFolderBinding("PageTitleOnSaveFolder", Save_TitleFolder));

            //enum
            this._settingsBinder.Add(new SettingsBinder2.RadioGroupBinding<LayoutKind>("FolderPreservationType", new RadioButton[] { this.FolderPreservationTypeRadio0, FolderPreservationTypeRadio1, FolderPreservationTypeRadio2 },
                                                     new LayoutKind[] { LayoutKind.SaveFolderFile, LayoutKind.SaveFolderUrlFolderFile, LayoutKind.LiteralDelivery }));

            // The save path pattern is stored as one Int32 whose decimal digits are the keys of
            // Save_PathPtn's items. SavePathPatternBinding converts between that number and the
            // list's item order.
            this._settingsBinder.Add(new SavePathPatternBinding("SavePathPatternType", Save_PathPtn));
            // Radio buttons and enum values pair by position. Here FileNamePreservationTypeRadio1
            // stores UseWebTitle and Radio0 stores UsePageTitle, so reordering one array without
            // the other changes what each button saves.
            this._settingsBinder.Add(new SettingsBinder2.RadioGroupBinding<OrientationKind>("FileNamePreservationType", new RadioButton[] { this.FileNamePreservationTypeRadio1, FileNamePreservationTypeRadio0 },
                                                     new OrientationKind[] { OrientationKind.UseWebTitle, OrientationKind.UsePageTitle }));
            // By position, Renzoku stores AddSequential, Abort stores NoSave and Override stores
            // Overwrite.
            this._settingsBinder.Add(new SettingsBinder2.RadioGroupBinding<ScanMode>("FileUpdateType", new RadioButton[] { FileUpdateTypeRadio_Renzoku, FileUpdateTypeRadio_Abort, FileUpdateTypeRadio_Override },
                                                     new ScanMode[] { ScanMode.AddSequential, ScanMode.NoSave, ScanMode.Overwrite }));
            this._settingsBinder.Add(new SettingsBinder2.TextBoxBinding("InvalidPathCharsExchange", XChangingStrTextBox));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("CompleteSound", SoundChecker));
            this._settingsBinder.Add(new SettingsBinder2.TextBoxBinding("CompleteSoundFile", SoundFilePath));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("BootAutoStart", AutoStartChecker));
            // The auto-start times use the binding class nested in TimeSpanListControl instead of
            // one from SettingsBinder2.
            this._settingsBinder.Add(new TimeSpanListControl.TimeSpanArrayBinding("AutoStartTimeList", AutoStartList));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("AutoStartUrlReset", AutoStartInitChecker));
            this._settingsBinder.Add(new SettingsBinder2.NumericBinding<Int32>("NextConnectionTime", next_connection_time), true);

            // Each of these check boxes binds one Boolean flag, named exactly by the string passed
            // with it.
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFile", usesParentSaveFile));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_LinkCount", usesParentLinkCount));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_LinkCancelChar", usesParentLinkCancelChar));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFile", usesParentSaveFile));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveFolder", usesParentSaveFolder));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveImage", usesParentSaveImage));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_SaveName", usesParentSaveName));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesPranetSetting_Authorizations", usesParentAuthorizations));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesPranetSetting_Proxy", usesParentProxy));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_Complete", usesParentComplete));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_AutoStart", usesParentAutoStart));
            this._settingsBinder.Add(new SettingsBinder2.CheckBoxBinding("UsesParentSetting_ConnectionLimiter2", usesParentConnectionLimiter2));

            //_proxyBinder
            this._proxyBinder = new SettingsBinder2(typeof(ProxySettings));
            // Proxy values live in their own binder, created for ProxySettings, so they stay apart
            // from the download settings. The three proxy radio buttons pair by position with
            // ImageFormat.None, Open and List.
            this._proxyBinder.Add(new SettingsBinder2.RadioGroupBinding<ImageFormat>("ProxySelect", new RadioButton[] { this.ProxyRadio_None, ProxyRadio_Custom, this.ProxyRadio_List }, new ImageFormat[] { ImageFormat.None, ImageFormat.Open, ImageFormat.List }));
            this._proxyBinder.Add(new SettingsBinder2.TextBoxBinding("ProxyHost", this.proxyHostTxb));
            this._proxyBinder.Add(new SettingsBinder2.TrackBarBinding("ProxyConnectFrequency", ConnectFrequency));
        }

        /// <summary>
        /// 統計パネルを追加する処理
        /// </summary>
        public void AddChildControl(StatisticsPanel panel) {
            // The statistics page is enabled before the panel goes in, and RefreshTree runs only
            // once the panel has been added.
            statisticsPage.Enabled = true;
            statisticsPagePanel.Controls.Add(panel);
            RefreshTree();
        }

        /// <summary>
        /// inputしたURLの正当性を調べて判断します
        /// </summary>
        private Boolean IsValidUrl(String s) {
            // A string that Uri cannot parse as an absolute URI throws UriFormatException. A
            // parsed URI whose scheme is neither http nor https is made to throw the same
            // exception, so both cases share one message box and the false result.
            try {
                Uri uri = new Uri(s);
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) throw new UriFormatException();
            } catch (UriFormatException) {
                // The message quotes the rejected string. SiteSettingsPanel_Applying stops at the
                // first false, so at most one such message appears per apply.
                MessageBox.Show("URLの記述が不適切です。\r\n「" + s + "」\r\n先頭には 'http://' が必要です。", "入力エラー");
                return false;
            }
            return true;
        }
    }
}
