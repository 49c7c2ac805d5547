using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Binding;
using Core;

namespace Model
{
	/// <summary>
	/// 設定フォルダのツリーノード
	/// </summary>
	class FolderNode
	{
		private List<FolderNode> children;
		private NodeSettings settings;
		private DirectoryInfo directory;
		private FolderNode parent;
		private static FolderNode root;

		public ReadOnlyCollection<FolderNode> ChildNodes
		{
			get { return children.AsReadOnly(); }
		}

		public NodeSettings Settings
		{
			get { return settings; }
		}

		public NodeSettings ParentSettings
		{
			get { return parent.settings; }
		}

		public NodeSettings[] AllSettings
		{
			get
			{
				List<NodeSettings> result = new List<NodeSettings>();
				Queue<FolderNode> pending = new Queue<FolderNode>();
				pending.Enqueue(this);
				while (pending.Count != 0)
				{
					FolderNode node = pending.Dequeue();
					if (node.settings != null)
						result.Add(node.settings);
					foreach (FolderNode child in node.children)
						pending.Enqueue(child);
				}
				return result.ToArray();
			}
		}

		public DirectoryInfo Directory
		{
			get { return directory; }
			set { directory = value; }
		}

		public bool IsRoot
		{
			get { return parent == null; }
		}

		private FolderNode(DirectoryInfo dir, FolderNode parentNode)
		{
			directory = dir;
			children = new List<FolderNode>();
			parent = parentNode;
			settings = new NodeSettings(this);
		}

		public void Rename(string name)
		{
			if (parent == null)
				return;
			string path = Path.Combine(directory.Parent.FullName, name);
			directory.MoveTo(path);
			directory = new DirectoryInfo(path);
			foreach (FolderNode child in children)
			{
				child.settings.ParentFolderName = name;
				child.settings.Save();
			}
		}

		public bool Delete()
		{
			if (children.Count != 0)
				return false;
			directory.Delete(true);
			parent.children.Remove(this);
			return true;
		}

		public static bool Exists(string name)
		{
			return System.IO.Directory.Exists(Path.Combine(AppPaths.SettingFolder.FullName, name));
		}

		public static FolderNode RootInstance { get; }

		public static FolderNode Root
		{
			get { return RootInstance; }
		}
	}

	/// <summary>
	/// 設定情報ノードクラス//
	/// </summary>
	partial class NodeSettings
	{
		private string tag;
		private DownloadSettings settings;
		private readonly FolderNode owner;

		public string ParentFolderName
		{
			get { return settings.ParentFolderName; }
			set { settings.ParentFolderName = value; }
		}
		public string Name
		{
			get { return settings.Name; }
		}
		public string[] SiteUrls
		{
			get { return settings.SiteUrl; }
		}
		public bool GoogleAnalyzerEnabled
		{
			get { return settings.GoogleAnalyzer; }
		}
		public bool YahooAnalyzerEnabled
		{
			get { return settings.YahooAnalyzer; }
		}

		[Setting("OutSiteCount")]
		public int OutSiteCount { get; }
		[Setting("LinkCount")]
		public int LinkCount { get; }
		[Setting("NoPageLink")]
		public bool NoPageLink
		{
			get
			{
				if (settings.UsesParentSetting_LinkCount)
					return owner.ParentSettings.NoPageLink;
				return settings.NoPageLink;
			}
		}
		[Setting("FrameTagIsInSite")]
		public bool FrameTagIsInSite
		{
			get
			{
				if (settings.UsesParentSetting_LinkCount)
					return owner.ParentSettings.FrameTagIsInSite;
				return settings.FrameTagIsInSite;
			}
		}
		[Setting("SearchForUrlInText")]
		public bool SearchForUrlInText
		{
			get
			{
				if (settings.UsesParentSetting_LinkCount)
					return owner.ParentSettings.SearchForUrlInText;
				return settings.SearchForUrlInText;
			}
		}
		[Setting("BaseTagAnalysis")]
		public bool BaseTagAnalysis { get; }
		[Setting("DataSizeMinValue")]
		public long DataSizeMinValue { get; }
		[Setting("SavePathBase")]
		public string SavePathBase { get; }
		[Setting("DateOnSaveFolder")]
		public bool DateOnSaveFolder { get; }
		[Setting("ExtensionOnSaveFolder")]
		public bool ExtensionOnSaveFolder
		{
			get
			{
				if (settings.UsesParentSetting_SaveFolder)
					return owner.ParentSettings.ExtensionOnSaveFolder;
				return settings.ExtensionOnSaveFolder;
			}
		}
		[Setting("PageTitleOnSaveFolder")]
		public bool PageTitleOnSaveFolder
		{
			get
			{
				if (settings.UsesParentSetting_SaveFolder)
					return owner.ParentSettings.PageTitleOnSaveFolder;
				return settings.PageTitleOnSaveFolder;
			}
		}
		[Setting("SavePathPatternType")]
		public int SavePathPatternType { get; }
		[Setting("BannerCancel")]
		public bool BannerCancel { get; }
		[Setting("MinSizeCancel")]
		public bool MinSizeCancel
		{
			get
			{
				if (settings.UsesParentSetting_SaveImage)
					return owner.ParentSettings.MinSizeCancel;
				return settings.MinSizeCancel;
			}
		}
		[Setting("InvalidPathCharsExchange")]
		public string InvalidPathCharsExchange { get; }
		[Setting("MaxConnectionCount")]
		public int MaxConnectionCount { get; }
		[Setting("ConnectionCountLimiter")]
		public bool ConnectionCountLimiter { get; }
		[Setting("NextConnectionTime")]
		public int NextConnectionTime { get; }
		[Setting("CompleteSound")]
		public bool CompleteSound { get; }
		[Setting("CompleteSoundFile")]
		public string CompleteSoundFile { get; }
		[Setting("BootAutoStart")]
		public bool BootAutoStart { get; }

		public string DefaultReferer
		{
			get { return settings.DefaultReferer; }
		}
		public bool OutSiteWithoutReferer
		{
			get { return settings.OutSiteWithoutReferer; }
		}
		public string DisplayName { get; set; }

		private object syncRoot = new object();

		public NodeSettings()
		{
			this.settings = new DownloadSettings(string.Empty, false);
		}
	}
}
