// ========== ========== ========== ========== ==========

using System;
using System.Collections.Generic;
using Model;
using Watchers;

namespace Models
{
	/// <summary>
	/// サイトの階層を表すノード
	/// </summary>
	partial class SiteNode
	{
		/// <summary>
		/// Children returns a copy of this list, so callers cannot change the tree through it.
		/// </summary>
		List<SiteNode> children;
		DownloadManager site;
		/// <summary>
		/// One ConnectionManager is shared by the whole tree. The public constructor creates it for
		/// the root, and every child receives its parent's manager.
		/// </summary>
		ConnectionManager connections;
		FolderNode folder;
		SiteNode parent;

		public event ChildAddedHandler ChildAdded;

		void OnChildAdded(ChildEventArgs e)
		{
			if (ChildAdded != null)
				ChildAdded(this, e);
		}

		public event ChildRemovedHandler ChildRemoved;

		void OnChildRemoved(ChildEventArgs e)
		{
			if (ChildRemoved != null)
				ChildRemoved(this, e);
		}

		public SiteNode[] Children
		{
			get { return children.ToArray(); }
		}

		public DownloadManager Site
		{
			get { return site; }
		}

		/// <summary>
		/// 自身と配下の全サイト(幅優先順)
		/// </summary>
		public DownloadManager[] AllSites
		{
			// Breadth-first walk starting with this node. For a root with children A and B, where
			// A has child C, the result is root, A, B, C.
			get
			{
				Queue<SiteNode> queue = new Queue<SiteNode>();
				List<DownloadManager> sites = new List<DownloadManager>();
				queue.Enqueue(this);
				while (queue.Count != 0)
				{
					SiteNode node = queue.Dequeue();
					sites.Add(node.site);
					foreach (SiteNode child in node.children)
						queue.Enqueue(child);
				}
				return sites.ToArray();
			}
		}

		public FolderNode Folder
		{
			get { return folder; }
		}

		public ConnectionManager Connections
		{
			get { return connections; }
		}

		/// <summary>
		/// Follows parent links until it reaches the node without a parent.
		/// </summary>
		public SiteNode Root
		{
			get
			{
				SiteNode node = this;
				while (!node.IsRoot)
					node = node.parent;
				return node;
			}
		}

		public bool IsRoot
		{
			get { return parent == null; }
		}

		public SiteNode(FolderNode folder)
			: this(folder, new ConnectionManager(), null)
		{
		}

		/// <summary>
		/// Needs an existing parent. The folder is moved first. ChildRemoved fires while the node
		/// is still in the old list, and ChildAdded fires after the node is in the new list.
		/// </summary>
		public void MoveTo(SiteNode newParent)
		{
			folder.MoveTo(newParent.folder);
			parent.OnChildRemoved(new ChildEventArgs(this));
			parent.children.Remove(this);
			newParent.children.Add(this);
			parent = newParent;
			parent.OnChildAdded(new ChildEventArgs(this));
		}

		/// <summary>
		/// The child's site is initialised before ChildAdded fires, so handlers see a ready site.
		/// Unlike the Restore path, this path does not call Schedule.
		/// </summary>
		public SiteNode AddChild(SessionHolder holder)
		{
			SiteNode child = new SiteNode(holder.Folder, connections, this);
			children.Add(child);
			child.site.Initialize();
			OnChildAdded(new ChildEventArgs(child));
			return child;
		}

		SiteNode AddChild(FolderNode childFolder)
		{
			SiteNode child = new SiteNode(childFolder, connections, this);
			children.Add(child);
			child.site.Initialize();
			OnChildAdded(new ChildEventArgs(child));
			return child;
		}

		/// <summary>
		/// Acts on the shared ConnectionManager, so Start and Stop affect the whole tree, not only
		/// this node.
		/// </summary>
		public void Start()
		{
			connections.Start();
		}

		public void Stop()
		{
			connections.Stop();
		}

		public class ChildEventArgs : EventArgs
		{
			public readonly SiteNode Node;

			public ChildEventArgs(SiteNode node)
			{
				Node = node;
			}
		}

		public delegate void ChildAddedHandler(object sender, ChildEventArgs e);
		public delegate void ChildRemovedHandler(object sender, ChildEventArgs e);
	}
}

namespace Models
{
	partial class SiteNode
	{
		/// <summary>
		/// The node's DownloadManager is built from its folder's settings.
		/// </summary>
		SiteNode(FolderNode folder, ConnectionManager connections, SiteNode parent)
		{
			this.folder = folder;
			this.connections = connections;
			this.parent = parent;
			children = new List<SiteNode>();
			site = new DownloadManager(folder.Settings);
		}

		/// <summary>
		/// フォルダの木から子ノードを作り、各サイトの履歴を読み込んで自動開始の予定を登録します。
		/// </summary>
		public void Restore(object state)
		{
			// Only the root initialises its own site here; children are initialised inside
			// AddChild.
			if (IsRoot)
				site.Initialize();
			// Each level locks its own node. The recursive Restore then locks each child in turn.
			lock (this)
				foreach (FolderNode childFolder in folder.ChildNodes)
				{
					// Because existing children are skipped, Restore can run after some children
					// already exist without duplicating them.
					if (children.Exists(c => c.folder == childFolder))
						continue;	// 起動時に igc から作ったサイト
					SiteNode child = AddChild(childFolder);
					// The child is scheduled before its own subtree is restored, so scheduling
					// follows the same breadth order as the loop.
					child.Schedule();
					child.Restore(state);
				}
		}

		/// <summary>
		/// 起動時の開始と開始時刻を登録します(「親の設定を使う」なら親の時刻)。
		/// </summary>
		void Schedule()
		{
			connections.Scheduler.Schedule(site, folder.Settings.AutoStartTimeList, folder.Settings.BootAutoStart);
		}

		public SiteNode AddNew(PriorityKind kind)
		{
			string name = "新しいサイト";
			// Tries the base name, then the base name with 2, then 3, and so on. If the base name
			// and the "2" name both exist, the folder gets the "3" name.
			for (int n = 2; FolderNode.Exists(name); n++)
				name = "新しいサイト" + n;
			FolderNode childFolder = folder.CreateChild(name);
			// The node type is saved before AddChild builds the node and its DownloadManager.
			childFolder.Settings.Data.TreeNodeType = kind;
			childFolder.Settings.Save();
			return AddChild(childFolder);
		}

		/// <summary>
		/// 確認のうえ、接続を止めてサイトのフォルダを削除します。
		/// </summary>
		public void Remove(IntPtr handle)
		{
			// The root is never removed.
			if (IsRoot)
				return;
			string message = "サイト「" + folder.Directory.Name + "」を削除します\r\nよろしいですか？";
			if (System.Windows.Forms.MessageBox.Show(System.Windows.Forms.Control.FromHandle(handle), message, "削除確認", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
				return;
			// The site is disconnected before the folder is deleted. If Delete returns false, the
			// node stays in the tree with its site disconnected.
			connections.Disconnect(site);
			if (!folder.Delete())
				return;
			// Here the node leaves the list before ChildRemoved fires, which is the reverse of the
			// order in MoveTo.
			parent.children.Remove(this);
			parent.OnChildRemoved(new ChildEventArgs(this));
		}

		/// <summary>
		/// サイト(withChildren なら配下も)の接続を始めます。resetUrls ならURL一覧を初期化してから始めます。
		/// </summary>
		public void Activate(bool withChildren, bool resetUrls)
		{
			// With children included, the sites come in AllSites breadth-first order. When
			// resetUrls is set, each URL list is reset before ConnectAll.
			DownloadManager[] sites = withChildren ? AllSites : new DownloadManager[] { site };
			if (resetUrls)
				foreach (DownloadManager s in sites)
					s.InitializationUrlList();
			connections.ConnectAll(sites);
		}
	}
}

// ========== ========== ========== ========== ==========
