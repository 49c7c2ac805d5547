using System;
using System.Windows.Forms;
using System.ComponentModel;
using App.Authorization;
using App.Controls;
using App.Settings;
using Filtering2;
using Model;
using Settings3;
using Views;
using Views2;

namespace App.Browser
{
    partial class SiteSettingsPanel : SettingsForm
    {
        private SettingsBinder2 dataGridSettings_SiteUrl_r1a;
        private SettingsBinder2 ProxySetting_r1a;
        private Boolean stateFlag1;
        private Boolean stateFlag2;
        private DownloadSettings _downloadSettings;
        private FolderNode _folderNode;
        private Boolean dataGridSettings_SiteUrl_ShowDialog;
        private String dataGridSettings_SiteUrl;
        private CheckDataList.CheckDataItem Save_DateFolder;
        private CheckDataList.CheckDataItem Save_UrlFolder;
        private CheckDataList.CheckDataItem Save_ExtFolder;
        private CheckDataList.CheckDataItem UniTitle;
        private IContainer components;
        private TextBox projNameTxb;
        private StringListControl allwaysPboss;
        private CheckBox SearchUrlInText;
        private NumericUpDown _internalPageMaxLinkNum;
        private CheckBox FrameIsInSite;
        private NumericUpDown outsideAnalisys_MaxLinkNum;
        private NumericUpDown ErrorReTry_Limit;
        private NumericUpDown _FileSizeLower;
        private NumericUpDown _FileSizeUpper;
        private RadioButton FolderPreservationTypeRadio2;
        private RadioButton FolderPreservationTypeRadio1;
        private RadioButton FolderPreservationTypeRadio0;
        private Button _ancestorFolderButton;
        private TextBox _ancestorFolderTxb;
        private AuthorizationListControl authorizationList;
        private RadioButton ProxyRader_IEPref;
        private TextBox ProxyURlTB;
        private RadioButton ProxyRader_Custom;
        private RadioButton ProxyRader_ShortCut;
        private TrackBar ConnectFrequency;
        private YahooPresetPanel yahooPresetPanel;
        private BrowserPresetPanel browserPresetPanel;
        private GooglePresetPanel googlePresetPanel;
        private StringListControl _NoDownLoadUrl;
        private NumericUpDown limitsFileSpinner_width;
        private NumericUpDown limitsFileSpinner_height;
        private NumericUpDown _CancelBannerLowerwRatio;
        private CheckBox limitsFileSize;
        private CheckBox SelectCancelBanner;
        private RadioButton FileUpdateTypeRadio_Override;
        private RadioButton FileUpdateTypeRadio_Abort;
        private RadioButton FileUpdateTypeRadio_Renzoku;
        private SettingPage DatasSettingData_CtxStrip;
        private SettingPage settingPage1;
        private SettingPage settingPage2;
        private PagePanel dgwSettingData_layoutPanel;
        private SettingPage settingPage3;
        private SettingPage settingPage4;
        private TextBox SoundFilePath;
        private Button SoundFileButton;
        private CheckBox SoundChecker;
        private CheckBox files_is_parented;
        private CheckBox limits_is_valuate;
        private CheckBox is_strboryr;
        private CheckBox files_is_folder;
        private CheckBox files_is_image;
        private CheckBox setFile;
        private CheckBox is_authres;
        private CheckBox is_proxys;
        private TextBox optionTxb;
        private CheckBox complete;
        private CheckBox BaseAnalysys;
        private CheckBox _NoDownLoadURLState;
        private RadioButton FileNamePreservationTypeRadio0;
        private RadioButton FileNamePreservationTypeRadio1;
        private TextBox XChangingStrTextBox;
        private SettingPage settingPage5;
        private PagePanel pagePanel2;
        private CheckBox autos;
        private CheckBox AutoStartChecker;
        private TimeSpanListControl AutoStartList;
        private CheckBox AutoStartInitChecker;
        private CheckDataList Save_PathPtn;
        private SettingPage settingPage6;
        private PagePanel pagePanel3;
        private NumericUpDown next_connection_time;
        private CheckBox UseConnectionLimiter2;
        private FindConditionEditor findConditionEditor;

        public Boolean AutoPathPending
        {
            set
            {
                dataGridSettings_SiteUrl_ShowDialog = value;
                if (dataGridSettings_SiteUrl_ShowDialog == true)
                {
                    dataGridSettings_SiteUrl = this._ancestorFolderTxb.Text;
                }
            }
        }


        private Boolean dataGridSettings_SiteUrl_ListLookState;
        /// <summary>
        /// サイト一覧が編集されるとtrueになります
        /// </summary>
        public Boolean ListEdited
        {
            get { return this.dataGridSettings_SiteUrl_ListLookState; }
        }

        private Boolean _accepted;
        /// <summary>
        ///  OKでtrue CancelやXボタンでfalse
        /// </summary>
        public Boolean Accepted
        {
            get { return this._accepted; }
        }

        private string[] _siteUrls;
        public string[] Urls
        {
            get
            {
                return this._siteUrls;
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public class SaveFolderBinding : SettingsBinder2.BindingBase
        {
            private CheckDataList.CheckDataItem item;

            public SaveFolderBinding(String name, CheckDataList.CheckDataItem item) : base(name)
            {
                this.item = item;
            }

            public override void SetValue(Object value)
            {
                item.Checked = (Boolean)value;
            }

            public override Object GetValue()
            {
                return item.Checked;
            }

            public override Boolean SupportsType(Type type)
            {
                return type == typeof(Boolean);
            }

            public override Boolean OwnsControl(Object control)
            {
                return Object.ReferenceEquals(item, control);
            }
        }

        public class SavePathPatternBinding : SettingsBinder2.BindingBase
        {
            private CheckDataList list;

            public SavePathPatternBinding(String name, CheckDataList list) : base(name)
            {
                this.list = list;
            }

            public override void SetValue(Object value)
            {
                String digits = ((Int32)value).ToString();
                String[] keys = new String[digits.Length];
                for (Int32 i = 0; i < digits.Length; i++)
                {
                    keys[i] = digits[i].ToString();
                }
                Array.Reverse(keys);
                list.ReorderItems(keys);
            }

            public override Object GetValue()
            {
                String[] keys = list.GetOrder();
                Array.Reverse(keys);
                Int32 value = Int32.Parse(String.Join(String.Empty, keys));
                return value;
            }

            public override Boolean SupportsType(Type type)
            {
                return type == typeof(Int32);
            }

            public override Boolean OwnsControl(Object control)
            {
                return Object.ReferenceEquals(list, control);
            }
        }

    }
}
