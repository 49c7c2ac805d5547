/*
 * Tree node that mirrors one site-tree entry and its children, building child nodes recursively
 * and following the entry's child-added and child-removed events. Its text shows the filter name,
 * or "全体" for the root, with two queue counts, and its icon shows the site state. A removed node
 * is detached together with its subtree so its handlers leave the entries' events.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.TreeItems
{
    internal partial class ItemNode : TreeNode
    {
		private Models.SiteNode entry;

		public Models.SiteNode Entry
		{
			get
			{
				return entry;
			}
		}

		public ItemNode(Models.SiteNode node)
		{
			entry = node;
			// These two subscriptions stay until Detach removes them.
			entry.ChildAdded += new Models.SiteNode.ChildAddedHandler(this.OnChildAdded);
			entry.ChildRemoved += new Models.SiteNode.ChildRemovedHandler(this.OnChildRemoved);
			foreach (Models.SiteNode child in node.Children)
				Nodes.Add(new ItemNode(child));
			UpdateDisplay();
		}

		/// <summary>
		/// 名前・状態アイコン・件数(保存/取得済)を表示し直します。
		/// </summary>
		public void UpdateDisplay()
		{
			Models.DownloadManager site = entry.Site;
			Models.DownloadManager.QueueCounts counts = site.Counts;
			// For example a root whose counts are Removed 3 and Stopped 5 reads "全体 (3/5)".
			string text = (entry.IsRoot ? "全体" : site.FilterSettings.Name) + " (" + counts.Removed + "/" + counts.Stopped + ")";
			int image;
			// Icon priority: paused 5, then connected 2, then with children 7 or 6 by expansion,
			// else 1.
			if (site.IsPaused) image = 5;
			else if (entry.Connections.IsConnected(site)) image = 2;
			else if (Nodes.Count != 0) image = IsExpanded ? 7 : 6;
			else image = 1;
			// Text and icons are assigned only when they differ from the current values.
			if (Text != text) Text = text;
			if (ImageIndex != image) ImageIndex = SelectedImageIndex = image;
		}

		private void OnChildAdded(object sender, Models.SiteNode.ChildEventArgs e)
		{
			// A node not yet in a TreeView adds the child directly; otherwise the call is re-run
			// on the UI thread.
			if (TreeView != null && TreeView.InvokeRequired)
			{
				TreeView.Invoke(new Models.SiteNode.ChildAddedHandler(this.OnChildAdded), new object[] { sender, e });
			}
			else
			{
				Nodes.Add(new ItemNode(e.Node));
				Expand();
			}
		}

		private void OnChildRemoved(object sender, Models.SiteNode.ChildEventArgs e)
		{
			foreach (ItemNode node in Nodes)
			{
				if (node.Entry == e.Node)
				{
					Nodes.Remove(node);
					// Detaching unhooks the removed subtree from its entries' events.
					node.Detach();
					// Only the first node matching the entry is removed.
					break;
				}
			}
		}

		/// <summary>
		/// 外した木の項目とその子をサイトのイベントから外します。
		/// </summary>
		private void Detach()
		{
			entry.ChildAdded -= new Models.SiteNode.ChildAddedHandler(this.OnChildAdded);
			entry.ChildRemoved -= new Models.SiteNode.ChildRemovedHandler(this.OnChildRemoved);
			foreach (ItemNode child in Nodes)
				child.Detach();
		}
    }
}
