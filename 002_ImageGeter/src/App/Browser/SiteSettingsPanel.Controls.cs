/*
 * Declares the settings form's state and two custom bindings that tie settings to CheckDataList
 * pieces. The fields hold the two binders, the edited settings, the controls, and flags that event
 * handlers in this class set. Those flags are _listEdited, _accepted, and the
 * _autoPathPending/_autoPath pair checked when the save folder box loses focus. SaveFolderBinding
 * and SavePathPatternBinding derive from SettingsBinder2.BindingBase. Each supplies SetValue,
 * GetValue, SupportsType and OwnsControl, for a single CheckDataItem and for a whole CheckDataList
 * respectively.
 */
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
        private SettingsBinder2 _settingsBinder;
        private SettingsBinder2 _proxyBinder;
        private Boolean _googleAnalyzer;
        private Boolean _yahooAnalyzer;
        private DownloadSettings _downloadSettings;
        private FolderNode _folderNode;
        private Boolean _autoPathPending;
        private String _autoPath;
        /// <summary>
        /// These are CheckDataItem objects, not controls. Save_DateFolder, Save_ExtFolder and
        /// Save_TitleFolder are bound through SaveFolderBinding.
        /// </summary>
        private CheckDataList.CheckDataItem Save_DateFolder;
        private CheckDataList.CheckDataItem Save_UrlFolder;
        private CheckDataList.CheckDataItem Save_ExtFolder;
        private CheckDataList.CheckDataItem Save_TitleFolder;
        private IContainer components;
        private TextBox projNameTxb;
        private StringListControl siteUrlList;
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
        private RadioButton ProxyRadio_List;
        private TextBox proxyHostTxb;
        private RadioButton ProxyRadio_Custom;
        private RadioButton ProxyRadio_None;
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
        private SettingPage statisticsPage;
        private SettingPage settingPage1;
        private SettingPage settingPage2;
        private PagePanel statisticsPagePanel;
        private SettingPage settingPage3;
        private SettingPage settingPage4;
        private TextBox SoundFilePath;
        private Button SoundFileButton;
        private CheckBox SoundChecker;
        private CheckBox usesParentSaveFile;
        private CheckBox usesParentLinkCount;
        private CheckBox usesParentLinkCancelChar;
        private CheckBox usesParentSaveFolder;
        private CheckBox usesParentSaveImage;
        private CheckBox usesParentSaveName;
        private CheckBox usesParentAuthorizations;
        private CheckBox usesParentProxy;
        private TextBox refererTxb;
        private CheckBox usesParentComplete;
        private CheckBox BaseAnalysys;
        private CheckBox NoPageLink;
        private RadioButton FileNamePreservationTypeRadio0;
        private RadioButton FileNamePreservationTypeRadio1;
        private TextBox XChangingStrTextBox;
        private SettingPage settingPage5;
        private PagePanel pagePanel2;
        private CheckBox usesParentAutoStart;
        private CheckBox AutoStartChecker;
        private TimeSpanListControl AutoStartList;
        private CheckBox AutoStartInitChecker;
        private CheckDataList Save_PathPtn;
        private SettingPage settingPage6;
        private PagePanel pagePanel3;
        private NumericUpDown next_connection_time;
        private CheckBox usesParentConnectionLimiter2;
        private FindConditionEditor findConditionEditor;

        /// <summary>
        /// This property is write-only. Setting it true records the folder box's current text as
        /// _autoPath. _ancestorFolderTxb_Leave replaces the folder only while the box still holds
        /// that exact text, so a path the user types afterwards is kept. Setting it false leaves
        /// the old _autoPath but turns the check off.
        /// </summary>
        public Boolean AutoPathPending
        {
            set
            {
                _autoPathPending = value;
                if (_autoPathPending == true)
                {
                    _autoPath = this._ancestorFolderTxb.Text;
                }
            }
        }


        private Boolean _listEdited;
        /// <summary>
        /// サイト一覧が編集されるとtrueになります
        /// </summary>
        public Boolean ListEdited
        {
            // Set true by siteUrlList_ValuesChanged whenever the URL list reports a change.
            get { return this._listEdited; }
        }

        private Boolean _accepted;
        /// <summary>
        ///  OKでtrue CancelやXボタンでfalse
        /// </summary>
        public Boolean Accepted
        {
            // Set true by SiteSettingsPanel_Applied.
            get { return this._accepted; }
        }

        private string[] _siteUrls;
        public string[] Urls
        {
            get
            {
                // Returns the stored array reference itself, not a copy.
                return this._siteUrls;
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            // Owned components are disposed only on an explicit Dispose call, not on the finalizer
            // path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds one Boolean setting to a single CheckDataItem. Writing the item's Checked raises
        /// its CheckedChanged only when the value differs, and that event is what lets the owning
        /// CheckDataList update its visible check mark.
        /// </summary>
        public class SaveFolderBinding : SettingsBinder2.BindingBase
        {
            private CheckDataList.CheckDataItem item;

            public SaveFolderBinding(String name, CheckDataList.CheckDataItem item) : base(name)
            {
                this.item = item;
            }

            public override void SetValue(Object value)
            {
                // The value is unboxed straight to Boolean, so any other type throws
                // InvalidCastException here. SupportsType reports Boolean as the only accepted
                // type.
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
                // Matches by reference, so only this exact item instance counts as owned.
                return Object.ReferenceEquals(item, control);
            }
        }

        /// <summary>
        /// Stores a CheckDataList's item order as one Int32. Read from right to left, its decimal
        /// digits are the item keys in list order. The round trip works only when every key is a
        /// single digit.
        /// </summary>
        public class SavePathPatternBinding : SettingsBinder2.BindingBase
        {
            private CheckDataList list;

            public SavePathPatternBinding(String name, CheckDataList list) : base(name)
            {
                this.list = list;
            }

            public override void SetValue(Object value)
            {
                // For example, 321 gives the digits "3", "2", "1", which reverse to the keys "1",
                // "2", "3". The item keyed "1" then goes first, followed by "2" and "3". Keys that
                // match no item are skipped by ReorderItems.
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
                // Reverses SetValue: the order "1", "2", "3" becomes "3", "2", "1", which is
                // joined to "321" and parsed to 321. Int32.Parse throws if a key is not numeric,
                // if the list is empty and the joined string is empty, or if the digits overflow
                // Int32.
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
