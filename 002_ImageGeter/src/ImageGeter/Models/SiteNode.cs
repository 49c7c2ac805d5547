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
		List<SiteNode> children;
		DownloadManager site;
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

		public ConnectionManager Store
		{
			get { return connections; }
		}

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

		public void MoveTo(SiteNode newParent)
		{
			folder.MoveTo(newParent.folder);
			parent.OnChildRemoved(new ChildEventArgs(this));
			parent.children.Remove(this);
			newParent.children.Add(this);
			parent = newParent;
			parent.OnChildAdded(new ChildEventArgs(this));
		}

		public SiteNode AddChild(SessionHolder holder)
		{
			SiteNode child = new SiteNode(holder.Folder, connections, this);
			children.Add(child);
			child.site.Initialize();
			OnChildAdded(new ChildEventArgs(child));
			return child;
		}

		void AddChild(FolderNode childFolder)
		{
			SiteNode child = new SiteNode(childFolder, connections, this);
			children.Add(child);
			child.site.Initialize();
			OnChildAdded(new ChildEventArgs(child));
		}

		public void Start()
		{
			connections.Stop();
		}

		public void Stop()
		{
			connections.Start();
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

// ========== ========== ========== ========== ==========
