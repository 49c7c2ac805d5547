/*
 * Builds and edits the tree of setting folders. On disk every site folder sits directly under the
 * setting folder. The tree shape lives only in each folder's ParentFolderName value: Load turns it
 * into parent links, and CreateChild, MoveTo and Rename keep it up to date and save it.
 * NodeSettings wraps a node's DownloadSettings and answers each setting by walking up the parents
 * while the relevant UsesParent flag is set, so a child uses its ancestor's value until it clears
 * that flag. The Accepts, AcceptsSize, IsExcluded and IsVisited checks apply these effective
 * values to URLs, link depths, byte lengths and image sizes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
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
		/// <summary>
		/// RootInstance caches the tree here on first access; later changes to the folder on disk
		/// are not reread.
		/// </summary>
		private static FolderNode root;

		/// <summary>
		/// Returns a read-only view over the live list, so it reflects later additions and
		/// removals.
		/// </summary>
		public ReadOnlyCollection<FolderNode> ChildNodes
		{
			get { return children.AsReadOnly(); }
		}

		public NodeSettings Settings
		{
			get { return settings; }
		}

		/// <summary>
		/// Throws a NullReferenceException on the root, which has no parent; Effective stops at the
		/// root before it gets here.
		/// </summary>
		public NodeSettings ParentSettings
		{
			get { return parent.settings; }
		}

		/// <summary>
		/// Collects settings breadth first, starting with this node. For a root with children A and
		/// B, where A has a child C, the order is root, A, B, C.
		/// </summary>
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

		/// <summary>
		/// parent is assigned before NodeSettings is created, because the NodeSettings constructor
		/// uses IsRoot to choose root or non-root defaults.
		/// </summary>
		private FolderNode(DirectoryInfo dir, FolderNode parentNode)
		{
			directory = dir;
			children = new List<FolderNode>();
			parent = parentNode;
			settings = new NodeSettings(this);
		}

		/// <summary>
		/// Does nothing on the root. Children store this node's folder name as their
		/// ParentFolderName, so each child is rewritten and saved. The Name stored in this node's
		/// own settings is not changed.
		/// </summary>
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

		/// <summary>
		/// Only a leaf can be removed; its folder is deleted with all its contents and the node is
		/// detached from its parent.
		/// </summary>
		public bool Delete()
		{
			if (children.Count != 0)
				return false;
			directory.Delete(true);
			parent.children.Remove(this);
			return true;
		}

		/// <summary>
		/// Looks for a folder of that name directly under the setting folder, where every node's
		/// folder lives.
		/// </summary>
		public static bool Exists(string name)
		{
			return System.IO.Directory.Exists(Path.Combine(AppPaths.SettingFolder.FullName, name));
		}

		public static FolderNode RootInstance
		{
			get
			{
				if (root == null)
					root = Load(AppPaths.SettingFolder);
				return root;
			}
		}

		/// <summary>
		/// フォルダ直下のサイトフォルダを読み込み、ParentFolderName で親子をつなぐ
		/// </summary>
		internal static FolderNode Load(DirectoryInfo dir)
		{
			// The top node's parent is null, so it loads root defaults. Each site node is first
			// created with top as its parent, so its settings load with non-root defaults.
			FolderNode top = new FolderNode(dir, null);
			List<FolderNode> nodes = new List<FolderNode>();
			Dictionary<string, FolderNode> byName = new Dictionary<string, FolderNode>(StringComparer.OrdinalIgnoreCase);
			DirectoryInfo[] dirs = dir.GetDirectories();
			// Sorting case-insensitively adds children in name order, whatever order the file
			// system lists them in.
			Array.Sort(dirs, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
			foreach (DirectoryInfo sub in dirs)
			{
				// Folders without DownLoadSetting.ini are not treated as nodes.
				if (!File.Exists(Path.Combine(sub.FullName, AppPaths.DownLoadSettingFile)))
					continue;
				FolderNode node = new FolderNode(sub, top);
				nodes.Add(node);
				byName[sub.Name] = node;
			}
			foreach (FolderNode node in nodes)
			{
				FolderNode p;
				// An empty, null or unknown parent name, or a node that names itself, attaches the
				// node to the top.
				if (!byName.TryGetValue(node.settings.ParentFolderName ?? string.Empty, out p) || p == node)
					p = top;
				node.parent = p;
				p.children.Add(node);
			}
			return top;
		}

		public FolderNode CreateChild(string name)
		{
			FolderNode top = this;
			// New folders are always created under the top folder, whichever node is the logical
			// parent.
			while (top.parent != null)
				top = top.parent;
			DirectoryInfo dir = top.directory.CreateSubdirectory(name);
			FolderNode node = new FolderNode(dir, this);
			// A child of the root stores an empty parent name, which Load maps back to the root.
			node.settings.ParentFolderName = IsRoot ? string.Empty : directory.Name;
			node.settings.Save();
			children.Add(node);
			return node;
		}

		/// <summary>
		/// Moves only the logical link: the folder stays where it is, and only this node's file is
		/// rewritten.
		/// </summary>
		public void MoveTo(FolderNode newParent)
		{
			parent.children.Remove(this);
			newParent.children.Add(this);
			parent = newParent;
			settings.ParentFolderName = newParent.IsRoot ? string.Empty : newParent.directory.Name;
			settings.Save();
		}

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
		/// <summary>
		/// This is the folder node whose parents supply inherited values; it is null for instances
		/// built with the parameterless constructor.
		/// </summary>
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
		public int OutSiteCount { get { return Link.OutSiteCount; } }
		[Setting("LinkCount")]
		public int LinkCount { get { return Link.LinkCount; } }
		[Setting("NoPageLink")]
		public bool NoPageLink
		{
			get
			{
				// The LinkCount flag also controls NoPageLink, FrameTagIsInSite and
				// SearchForUrlInText, and the parent's property resolves further up in turn.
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
		public bool BaseTagAnalysis { get { return Link.BaseTagAnalysis; } }
		[Setting("DataSizeMinValue")]
		public long DataSizeMinValue { get { return SaveFile.DataSizeMinValue; } }
		[Setting("SavePathBase")]
		public string SavePathBase { get { return SaveFolder.SavePathBase; } }
		[Setting("DateOnSaveFolder")]
		public bool DateOnSaveFolder { get { return SaveFolder.DateOnSaveFolder; } }
		[Setting("ExtensionOnSaveFolder")]
		public bool ExtensionOnSaveFolder
		{
			// ExtensionOnSaveFolder and PageTitleOnSaveFolder follow the SaveFolder flag in the
			// same way.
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
		public int SavePathPatternType { get { return SaveFolder.SavePathPatternType; } }
		[Setting("BannerCancel")]
		public bool BannerCancel { get { return SaveImage.BannerCancel; } }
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
		public string InvalidPathCharsExchange { get { return SaveName.InvalidPathCharsExchange; } }
		public LayoutKind FolderPreservationType { get { return SaveFolder.FolderPreservationType; } }
		public OrientationKind FileNamePreservationType { get { return SaveName.FileNamePreservationType; } }
		public ScanMode FileUpdateType { get { return SaveName.FileUpdateType; } }
		/// <summary>
		/// Proxy and authorizations each use their own flag through Effective and return the whole
		/// object from the node that owns the values.
		/// </summary>
		public ProxySettings ProxySettings { get { return Effective(s => s.UsesPranetSetting_Proxy).ProxySettings; } }
		public Scheduling.RequestQueue Authorizations { get { return Effective(s => s.UsesPranetSetting_Authorizations).Authorizations; } }
		public bool AutoStartUrlReset { get { return AutoStart.AutoStartUrlReset; } }
		public TimeSpan[] AutoStartTimeList { get { return AutoStart.AutoStartTimeList; } }
		[Setting("MaxConnectionCount")]
		public int MaxConnectionCount { get { return Limiter.MaxConnectionCount; } }
		[Setting("ConnectionCountLimiter")]
		public bool ConnectionCountLimiter { get { return Limiter.ConnectionCountLimiter; } }
		[Setting("NextConnectionTime")]
		public int NextConnectionTime { get { return Limiter2.NextConnectionTime; } }
		[Setting("CompleteSound")]
		public bool CompleteSound { get { return Complete.CompleteSound; } }
		[Setting("CompleteSoundFile")]
		public string CompleteSoundFile { get { return Complete.CompleteSoundFile; } }
		[Setting("BootAutoStart")]
		public bool BootAutoStart { get { return AutoStart.BootAutoStart; } }

		/// <summary>
		/// DefaultReferer, OutSiteWithoutReferer, Name, SiteUrls and the analyzer flags are always
		/// this node's own values.
		/// </summary>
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

		/// <summary>
		/// Builds non-root defaults with no owner and no file behind them.
		/// </summary>
		public NodeSettings()
		{
			this.settings = new DownloadSettings(string.Empty, false);
		}

		public NodeSettings(FolderNode owner)
		{
			this.owner = owner;
			this.settings = new DownloadSettings(owner.Directory.Name, owner.IsRoot);
			// The constructor defaults stay in force when the folder has no settings file yet, as
			// for a folder just created by CreateChild.
			if (File.Exists(Path.Combine(owner.Directory.FullName, AppPaths.DownLoadSettingFile)))
				this.settings.LoadFrom(owner.Directory);
		}

		public DownloadSettings Data
		{
			get { return settings; }
		}

		public void Save()
		{
			// Makes saves through this instance run one at a time.
			lock (syncRoot)
				settings.SaveTo(owner.Directory);
		}

		/// <summary>
		/// 「親の設定を使う」が付いている間は親をたどって、値を持つ設定を返す
		/// </summary>
		private DownloadSettings Effective(Predicate<DownloadSettings> usesParent)
		{
			NodeSettings node = this;
			// Stops at the first node whose flag is clear, or at the root, whose own values are
			// used even if its flag is set. For example, if a grandchild and its parent both
			// inherit SaveFolder and the root does not, the root's settings are returned.
			while (usesParent(node.settings) && !node.owner.IsRoot)
				node = node.owner.ParentSettings;
			return node.settings;
		}

		/// <summary>
		/// Each property names the settings group whose flag it follows; Link serves OutSiteCount,
		/// LinkCount and BaseTagAnalysis.
		/// </summary>
		private DownloadSettings Link { get { return Effective(s => s.UsesParentSetting_LinkCount); } }
		private DownloadSettings CancelChar { get { return Effective(s => s.UsesParentSetting_LinkCancelChar); } }
		private DownloadSettings SaveFile { get { return Effective(s => s.UsesParentSetting_SaveFile); } }
		private DownloadSettings SaveFolder { get { return Effective(s => s.UsesParentSetting_SaveFolder); } }
		private DownloadSettings SaveImage { get { return Effective(s => s.UsesParentSetting_SaveImage); } }
		private DownloadSettings SaveName { get { return Effective(s => s.UsesParentSetting_SaveName); } }
		private DownloadSettings Complete { get { return Effective(s => s.UsesParentSetting_Complete); } }
		private DownloadSettings Limiter { get { return Effective(s => s.UsesParentSetting_ConnectionLimiter); } }
		private DownloadSettings Limiter2 { get { return Effective(s => s.UsesParentSetting_ConnectionLimiter2); } }
		private DownloadSettings AutoStart { get { return Effective(s => s.UsesParentSetting_AutoStart); } }

		/// <summary>外部サイトのたどり数とリンクの深さが上限内か</summary>
		public bool Accepts(int length, int depth)
		{
			// Both limits are inclusive: with OutSiteCount 0 and LinkCount 1, (0, 1) passes and
			// (1, 0) fails.
			return length <= OutSiteCount && depth <= LinkCount;
		}

		/// <summary>除外文字列を含まず、拡張子一覧か検索条件に合う URL か</summary>
		public bool Accepts(Urls.UrlInfo url)
		{
			// Exclusion words come from the CancelChar group, while the extension list and find
			// conditions come from the SaveFile group.
			if (IsExcluded(url))
				return false;
			DownloadSettings s = SaveFile;
			// Extensions compare case-insensitively, so JPG matches jpg. DownLoadFileExists is
			// empty after construction and after LoadFrom, so those nodes rely on FindSettings
			// here.
			return Array.Exists(s.DownLoadFileExists, e => string.Equals(e, url.Extension, StringComparison.OrdinalIgnoreCase)) || s.FindSettings.Matches(url);
		}

		/// <summary>データサイズが範囲内か</summary>
		public bool Accepts(long length)
		{
			DownloadSettings s = SaveFile;
			// The range is inclusive: with the defaults, 10240 bytes is accepted and 10239 is not.
			return s.DataSizeMinValue <= length && length <= s.DataSizeMaxValue;
		}

		/// <summary>最小サイズ未満とバナー比率以上の画像を除く</summary>
		public bool AcceptsSize(Size size)
		{
			DownloadSettings s = SaveImage;
			// A side below the minimum rejects the image; for example, 120x90 fails a 100x100
			// minimum.
			if (s.MinSizeCancel && (size.Width < s.MinSize.Width || size.Height < s.MinSize.Height))
				return false;
			// Images with a zero-sized side skip the banner test.
			if (s.BannerCancel && size.Width > 0 && size.Height > 0)
			{
				// The ratio is the longer side over the shorter. 468x60 gives 7.8 and 400x100
				// gives 4.0, so both are rejected at the default 4.0, while 399x100 gives 3.99 and
				// passes.
				float ratio = (float)Math.Max(size.Width, size.Height) / Math.Min(size.Width, size.Height);
				if (ratio >= s.BannerRaito)
					return false;
			}
			return true;
		}

		public bool IsExcluded(Urls.UrlInfo url)
		{
			string text = url.ToString();
			foreach (string word in CancelChar.NoDownLoadStrings)
			{
				// Empty words are ignored and matching is a case-insensitive substring test, so
				// the default word ? excludes any URL containing a question mark.
				if (word.Length != 0 && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) != -1)
					return true;
			}
			return false;
		}

		/// <summary>「ページ内リンクを除く」時、訪問済みの接頭詞で始まる URL か</summary>
		public bool IsVisited(Urls.UrlInfo url, string prefix)
		{
			// Applies only when NoPageLink is in effect, and the prefix test is case-sensitive.
			return NoPageLink && !string.IsNullOrEmpty(prefix) && url.ToString().StartsWith(prefix, StringComparison.Ordinal);
		}
	}
}
