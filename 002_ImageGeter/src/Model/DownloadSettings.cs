/*
 * Holds one node's download settings as public fields, each tagged with a Setting key; LoadObject
 * and SaveObject transfer the whole object under the DownLoad section of DownLoadSetting.ini. The
 * constructor fills in defaults, LoadFrom then reads a folder's file, and SaveTo writes the values
 * back. The UsesParent flags mark which groups of values a non-root node takes from its parent,
 * and NodeSettings does that lookup. Authorizations, proxy settings and find conditions are
 * separate objects saved through the same binder.
 */
using System;
using System.Drawing;
using System.IO;
using Binding;
using Core;
using Settings3;

namespace Model
{
	/// <summary>
	/// 設定情報ノードクラス
	/// </summary>
	class DownloadSettings
	{
		/// <summary>
		/// There is one flag per settings group; when a flag is set, NodeSettings takes that group
		/// from the nearest ancestor whose flag is clear. Two keys are spelled Pranet, and changing
		/// a key would stop existing files from loading into that field.
		/// </summary>
		[Setting("UsesParentSetting_LinkCount")]
		public bool UsesParentSetting_LinkCount;
		[Setting("UsesParentSetting_LinkCancelChar")]
		public bool UsesParentSetting_LinkCancelChar;
		[Setting("UsesParentSetting_SaveFile")]
		public bool UsesParentSetting_SaveFile;
		[Setting("UsesParentSetting_SaveFolder")]
		public bool UsesParentSetting_SaveFolder;
		[Setting("UsesParentSetting_SaveImage")]
		public bool UsesParentSetting_SaveImage;
		[Setting("UsesParentSetting_SaveName")]
		public bool UsesParentSetting_SaveName;
		[Setting("UsesPranetSetting_Authorizations")]
		public bool UsesPranetSetting_Authorizations;
		[Setting("UsesPranetSetting_Proxy")]
		public bool UsesPranetSetting_Proxy;
		[Setting("UsesParentSetting_Complete")]
		public bool UsesParentSetting_Complete;
		[Setting("UsesParentSetting_ConnectionLimiter")]
		public bool UsesParentSetting_ConnectionLimiter;
		[Setting("UsesParentSetting_ConnectionLimiter2")]
		public bool UsesParentSetting_ConnectionLimiter2;
		[Setting("UsesParentSetting_AutoStart")]
		public bool UsesParentSetting_AutoStart;
		[Setting("TreeNodeType")]
		public PriorityKind TreeNodeType;
		[Setting("Name")]
		public string Name;
		[Setting("ParentFolderName")]
		public string ParentFolderName;

		/// <summary>
		/// This extension list is read from the file; LoadFrom passes it to FindSettings and then
		/// empties it.
		/// </summary>
		[Setting("DownLoadFileExists")]
		public string[] DownLoadFileExists;
		[Setting("NoDownLoadStrings")]
		public string[] NoDownLoadStrings;
		/// <summary>
		/// Together with DataSizeMaxValue this is an inclusive byte range for accepted downloads;
		/// the defaults are 10240 (10 KiB) and 10485760 (10 MiB).
		/// </summary>
		[Setting("DataSizeMinValue")]
		public long DataSizeMinValue;
		[Setting("DataSizeMaxValue")]
		public long DataSizeMaxValue;
		[Setting("OutSiteCount")]
		public int OutSiteCount;
		[Setting("LinkCount")]
		public int LinkCount;
		[Setting("NoPageLink")]
		public bool NoPageLink;
		[Setting("FrameTagIsInSite")]
		public bool FrameTagIsInSite;
		[Setting("SearchForUrlInText")]
		public bool SearchForUrlInText;
		[Setting("BaseTagAnalysis")]
		public bool BaseTagAnalysis;
		[Setting("ErrorRetryCount")]
		public int ErrorRetryCount;
		[Setting("OutSiteWithoutReferer")]
		public bool OutSiteWithoutReferer;
		[Setting("SiteUrl")]
		public string[] SiteUrl;
		[Setting("DefaultReferer")]
		public string DefaultReferer;
		[Setting("BannerCancel")]
		public bool BannerCancel;
		/// <summary>
		/// When BannerCancel is set, an image whose longer-to-shorter side ratio is at or above
		/// this value is rejected; the default is 4.0.
		/// </summary>
		[Setting("BannerRaito")]
		public float BannerRaito;
		[Setting("MinSizeCancel")]
		public bool MinSizeCancel;
		[Setting("MinSize")]
		public Size MinSize;
		[Setting("SavePathBase")]
		public string SavePathBase;
		[Setting("FileNamePreservationType")]
		public OrientationKind FileNamePreservationType;
		[Setting("InvalidPathCharsExchange")]
		public string InvalidPathCharsExchange;
		[Setting("FolderPreservationType")]
		public LayoutKind FolderPreservationType;
		[Setting("FileUpdateType")]
		public ScanMode FileUpdateType;
		[Setting("CompleteSound")]
		public bool CompleteSound;
		[Setting("CompleteSoundFile")]
		public string CompleteSoundFile;
		[Setting("GoogleAnalyzer")]
		public bool GoogleAnalyzer;
		[Setting("YahooAnalyzer")]
		public bool YahooAnalyzer;
		[Setting("DateOnSaveFolder")]
		public bool DateOnSaveFolder;
		[Setting("ExtensionOnSaveFolder")]
		public bool ExtensionOnSaveFolder;
		[Setting("PageTitleOnSaveFolder")]
		public bool PageTitleOnSaveFolder;
		[Setting("SavePathPatternType")]
		public int SavePathPatternType;
		[Setting("MaxConnectionCount")]
		public int MaxConnectionCount;
		[Setting("ConnectionCountLimiter")]
		public bool ConnectionCountLimiter;
		[Setting("NextConnectionTime", 0)]
		public int NextConnectionTime;
		[Setting("MakeDate")]
		public DateTime MakeDate;
		[Setting("BootAutoStart")]
		public bool BootAutoStart;
		[Setting("AutoStartTimeList")]
		public TimeSpan[] AutoStartTimeList;
		[Setting("AutoStartUrlReset")]
		public bool AutoStartUrlReset;

		/// <summary>
		/// These objects are created in the constructor and filled in place by LoadFrom, so the
		/// references never change.
		/// </summary>
		public readonly Scheduling.RequestQueue Authorizations;
		public readonly ProxySettings ProxySettings;
		public readonly FindConditions FindSettings;

		/// <summary>
		/// isRoot sets the inheritance defaults: the root owns every group, while other nodes
		/// inherit all groups and start with a save path in a Data subfolder named after the node.
		/// </summary>
		public DownloadSettings(string name, bool isRoot)
		{
			this.Name = name;
			this.ParentFolderName = string.Empty;

			this.DownLoadFileExists = new string[0];
			this.FindSettings = new FindConditions();
			// The find conditions start from jpg and jpeg, with no store to read from.
			this.FindSettings.LoadFromStore(null, new string[2] { "jpg", "jpeg" });
			this.NoDownLoadStrings = new string[1] { "?" };
			this.DataSizeMinValue = 10L * 1024L;
			this.DataSizeMaxValue = 10L * 1024L * 1024L;
			this.FrameTagIsInSite = true;
			this.SearchForUrlInText = false;
			this.BaseTagAnalysis = false;
			this.OutSiteCount = 0;
			this.LinkCount = 0;
			this.NoPageLink = false;
			this.ErrorRetryCount = 3;
			this.OutSiteWithoutReferer = false;
			this.BannerCancel = false;
			this.BannerRaito = 4.0f;
			this.MinSizeCancel = false;
			this.MinSize = new Size(100, 100);
			this.DateOnSaveFolder = true;
			this.ExtensionOnSaveFolder = false;
			this.PageTitleOnSaveFolder = false;
			this.SavePathPatternType = 321;
			this.FileNamePreservationType = OrientationKind.UseWebTitle;
			this.FolderPreservationType = LayoutKind.SaveFolderFile;
			this.InvalidPathCharsExchange = "_";
			this.FileUpdateType = ScanMode.NoSave;
			this.Authorizations = new Scheduling.RequestQueue();
			this.ProxySettings = new ProxySettings();
			this.CompleteSound = true;
			// The sound file defaults to the application-wide setting as it stands when the object
			// is built.
			this.CompleteSoundFile = Core.AppContext.Settings.SoundFile;
			this.SiteUrl = new string[0];
			this.DefaultReferer = "";
			this.MaxConnectionCount = 256;
			this.ConnectionCountLimiter = false;
			this.NextConnectionTime = 0;
			this.BootAutoStart = false;
			this.AutoStartTimeList = new TimeSpan[0];
			this.AutoStartUrlReset = true;

			this.MakeDate = DateTime.Now;

			if (isRoot)
			{
				this.UsesParentSetting_LinkCount = false;
				this.UsesParentSetting_LinkCancelChar = false;
				this.UsesParentSetting_SaveFile = false;
				this.UsesParentSetting_SaveFolder = false;
				this.UsesParentSetting_SaveImage = false;
				this.UsesParentSetting_SaveName = false;
				this.UsesPranetSetting_Authorizations = false;
				this.UsesPranetSetting_Proxy = false;
				this.UsesParentSetting_Complete = false;
				this.UsesParentSetting_ConnectionLimiter = false;
				this.UsesParentSetting_AutoStart = false;
				this.SavePathBase = AppPaths.DataFolder.FullName;
				this.TreeNodeType = PriorityKind.Root;
			}
			else
			{
				this.UsesParentSetting_LinkCount = true;
				this.UsesParentSetting_LinkCancelChar = true;
				this.UsesParentSetting_SaveFile = true;
				this.UsesParentSetting_SaveFolder = true;
				this.UsesParentSetting_SaveImage = true;
				this.UsesParentSetting_SaveName = true;
				this.UsesPranetSetting_Authorizations = true;
				this.UsesPranetSetting_Proxy = true;
				this.UsesParentSetting_Complete = true;
				this.UsesParentSetting_ConnectionLimiter = true;
				// UsesParentSetting_ConnectionLimiter2 is set only in this branch; on a root it
				// keeps its default of false.
				this.UsesParentSetting_ConnectionLimiter2 = true;
				this.UsesParentSetting_AutoStart = true;
				this.SavePathBase = Path.Combine(AppPaths.DataFolder.FullName, name);
				this.TreeNodeType = PriorityKind.NonRoot;
			}
		}
		/// <summary>
		/// 選択されたディレクトリの設定ファイルを読み込んで適用する
		/// </summary>
		/// <param name="dir">読み込み対象フォルダ</param>
		public void LoadFrom(DirectoryInfo dir)
		{
			// Each load opens a fresh binder on the folder's DownLoadSetting.ini and reads its
			// values over the constructor defaults.
			SettingsBinder ini = OpenSettingFile(dir);
			ini.LoadObject(this, "DownLoad");
			this.Authorizations.Load(ini);
			// Proxy settings come from the binder and from the folder's Proxy.txt.
			this.ProxySettings.Load(ini, new FileInfo(Path.Combine(dir.FullName, AppPaths.ProxyFile)));
			// This must come after LoadObject, which fills DownLoadFileExists from the file before
			// the list is handed over here.
			this.FindSettings.LoadFromStore(ini, this.DownLoadFileExists);
			this.DownLoadFileExists = new string[0];
		}

		public void SaveTo(DirectoryInfo dir)
		{
			SettingsBinder ini = OpenSettingFile(dir);
			// Writes to the same file that LoadFrom reads; after any earlier LoadFrom,
			// DownLoadFileExists is empty at this point.
			ini.SaveObject(this, "DownLoad");
			this.Authorizations.Save(ini);
			this.ProxySettings.Save(ini);
			this.FindSettings.SaveToStore(ini);
		}

		private SettingsBinder OpenSettingFile(DirectoryInfo dir)
		{
			// Both section handler types are registered before the binder is used for either
			// loading or saving.
			SettingsBinder ini = new IniFile(Path.Combine(dir.FullName, AppPaths.DownLoadSettingFile));
			ini.AddHandlers<DownloadSettingsSection>();
			ini.AddHandlers<ProxySettingsSection>();
			return ini;
		}

		/// <summary>
		/// Turns on inheritance for nine groups; the two connection-limiter flags and the
		/// auto-start flag are left as they are.
		/// </summary>
		public void UseParentSettings()
		{
			this.UsesParentSetting_LinkCount = true;
			this.UsesParentSetting_LinkCancelChar = true;
			this.UsesParentSetting_SaveFile = true;
			this.UsesParentSetting_SaveFolder = true;
			this.UsesParentSetting_SaveImage = true;
			this.UsesParentSetting_SaveName = true;
			this.UsesPranetSetting_Authorizations = true;
			this.UsesPranetSetting_Proxy = true;
			this.UsesParentSetting_Complete = true;
		}
	}
}
