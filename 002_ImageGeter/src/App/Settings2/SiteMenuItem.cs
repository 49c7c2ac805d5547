using System;
using System.Windows.Forms;
using Icons2;
using MenuIcons;
using Model;
using Models;
using App.TreeItems;
using App.Browser;

namespace App.Settings2
{
	/// <summary>
	/// サイトの接続・停止・追加・削除・設定を行うメニュー
	/// </summary>
	class SiteMenuItem : OpeningMenuItem, IMenuBuilder
	{
		IconMenuItem connectItem;
		IconMenuItem stopItem;
		IconMenuItem connectAllItem;
		IconMenuItem stopAllItem;
		IconMenuItem addItem;
		IconMenuItem removeItem;
		IconMenuItem settingsItem;
		NodeTreeView treeView;

		public SiteMenuItem()
		{
			connectItem = NewItem("サイト接続(&C)", IconCatalog.MenuIcon.SiteConnect, ConnectClick);
			stopItem = NewItem("サイト停止(&T)", IconCatalog.MenuIcon.SiteStop, StopClick);
			connectAllItem = NewItem("全て接続(&A)", IconCatalog.MenuIcon.AllConnect, ConnectAllClick);
			stopAllItem = NewItem("全て停止(&Q)", IconCatalog.MenuIcon.AllStop, StopAllClick);
			addItem = NewItem("サイト追加(&N)", IconCatalog.MenuIcon.Add, AddClick);
			removeItem = NewItem("サイト削除(&D)", IconCatalog.MenuIcon.Remove, RemoveClick);
			settingsItem = NewItem("サイトの設定(&P)...", IconCatalog.MenuIcon.LoadSaveData, SettingsClick);
			DropDownItems.AddRange(new ToolStripItem[] { connectItem, stopItem, new ToolStripSeparator(), connectAllItem, stopAllItem, new ToolStripSeparator(), addItem, removeItem, new ToolStripSeparator(), settingsItem });
			MenuOpening += delegate { UpdateItems(); };
		}

		IconMenuItem NewItem(string text, IconCatalog.MenuIcon icon, EventHandler click)
		{
			IconMenuItem item = new IconMenuItem(text, icon);
			item.Click += click;
			return item;
		}

		///<summary>操作するサイトの木</summary>
		[System.ComponentModel.DefaultValue(null)]
		public NodeTreeView TreeView
		{
			get { return treeView; }
			set
			{
				if (treeView != null)
					treeView.NodeSelected -= TreeView_NodeSelected;
				treeView = value;
				if (treeView != null)
					treeView.NodeSelected += TreeView_NodeSelected;
				UpdateItems();
			}
		}

		public ToolStripItem[] ToolStripItems
		{
			get { return new ToolStripItem[] { connectAllItem.ToolItem, stopAllItem.ToolItem, connectItem.ToolItem, stopItem.ToolItem, settingsItem.ToolItem }; }
		}

		SiteNode Selected
		{
			get { return treeView == null ? null : treeView.SelectedNode; }
		}

		///<summary>選択中のサイトと接続状態に合わせて項目を切り替える</summary>
		void UpdateItems()
		{
			SiteNode node = Selected;
			bool connected = node != null && node.Connections.IsConnected(node.Site);
			connectItem.SyncEnabled = node != null && !connected;
			stopItem.SyncEnabled = connected;
			removeItem.SyncEnabled = node != null && !node.IsRoot;
			settingsItem.SyncEnabled = node != null;
		}

		void TreeView_NodeSelected(object sender, NodeTreeView.NodeEventArgs e)
		{
			UpdateItems();
		}

		void ConnectClick(object sender, EventArgs e)
		{
			Selected.Activate(false, false);
			UpdateItems();
		}

		void StopClick(object sender, EventArgs e)
		{
			SiteNode node = Selected;
			node.Connections.Disconnect(node.Site);
			UpdateItems();
		}

		void ConnectAllClick(object sender, EventArgs e)
		{
			treeView.RootNode.Activate(true, false);
			UpdateItems();
		}

		void StopAllClick(object sender, EventArgs e)
		{
			SiteNode root = treeView.RootNode;
			root.Connections.DisconnectAll(root.AllSites);
			UpdateItems();
		}

		internal void AddClick(object sender, EventArgs e)
		{
			OpenSettings((Selected ?? treeView.RootNode).AddNew(PriorityKind.Normal), true);
		}

		void RemoveClick(object sender, EventArgs e)
		{
			Selected.Remove(treeView.Handle);
		}

		void SettingsClick(object sender, EventArgs e)
		{
			OpenSettings(Selected, false);
		}

		///<summary>サイトの設定を開き、OKでURL一覧が編集されていればURLを加える(added: 追加したばかりのサイト)</summary>
		void OpenSettings(SiteNode node, bool added)
		{
			using (SiteSettingsPanel dialog = new SiteSettingsPanel(node.Folder))
			{
				dialog.AutoPathPending = added;
				dialog.AddChildControl(new Tabs.StatisticsPanel(node.Site, !node.Connections.IsConnected(node.Site)));
				dialog.ShowDialog(treeView.FindForm());
				if (dialog.Accepted && dialog.ListEdited)
					node.Site.AddUrls(dialog.Urls);
			}
		}
	}
}
