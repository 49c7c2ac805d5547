using System;
using System.Windows.Forms;
using MenuIcons;
using ListItems;
using Models;
using Icons2;

namespace App.Settings2 {
	partial class ListContextMenu: OpeningMenuItem, IMenuBuilder {
		IconMenuItem openBrowserMenu;
		IconMenuItem vMoveAllBackMenu;
		IconMenuItem vMoveAllForwardMenu;
		RecordListView imageListBox;

		public ListContextMenu() {
			InitializeComponent();
		}

		///<summary>選択数に応じてメニューを切り替える</summary>
		void vMoveAllForward() {
			int countItems = imageListBox.SelectedItems.Count;
			switch(countItems) {
			case 0:
				vMoveAllBackMenu.SyncEnabled = false;
				vMoveAllForwardMenu.SyncEnabled = false;
				break;
			case 1:
				vMoveAllBackMenu.SyncEnabled = true;
				vMoveAllForwardMenu.SyncEnabled = true;
				break;
			default:
				vMoveAllBackMenu.SyncEnabled = false;
				vMoveAllForwardMenu.SyncEnabled = true;
				break;
			}
			switch(imageListBox.SelectedItems.Count) {
			case 0:
				openBrowserMenu.SyncEnabled = false;
				break;
			case 1:
				openBrowserMenu.SyncEnabled = false;
				foreach(UrlListItem r in imageListBox.SelectedItems) {
					UrlEntry2 ql = r.Entry;
					if(ql.Status == UrlEntry2.ConnectStatus.Ready && ql.Activity != UrlEntry2.ActivityState.Finished) {
						openBrowserMenu.SyncEnabled = true;
						break;
					}
				}
				break;
			}
		}
		void OpenBrowserClick(object sender,EventArgs e) {
			foreach(UrlListItem r in this.imageListBox.SelectedItems)
				Core.ProcessLauncher.OpenInPreferredBrowser(r.Entry.Label);
		}
		void MenuOpeningHandler(object sender,EventArgs e) {
			vMoveAllForward();
		}

		void InitializeComponent() {
			openBrowserMenu = new IconMenuItem("ブラウザで開く(&B)", IconCatalog.MenuIcon.UrlConnect);
			vMoveAllForwardMenu = new IconMenuItem("先に取得(&F)");
			vMoveAllBackMenu = new IconMenuItem("後で取得(&L)");
			openBrowserMenu.Click += new EventHandler(OpenBrowserClick);
			vMoveAllForwardMenu.Click += new EventHandler(MoveAllForwardClick);
			vMoveAllBackMenu.Click += new EventHandler(MoveAllBackClick);
			MenuOpening += new EventHandler(MenuOpeningHandler);
			AddItems(new ToolStripItem[] { openBrowserMenu, new ToolStripSeparator(), vMoveAllForwardMenu, vMoveAllBackMenu });
		}

		///<summary>表示するURL一覧</summary>
		public RecordListView ListView {
			get { return imageListBox; }
			set {
				imageListBox = value;
				imageListBox.ContextMenuStrip = new ContextMenuStrip();
				AttachToContextMenu(imageListBox.ContextMenuStrip);
			}
		}

		public ToolStripItem[] ToolStripItems {
			get { return new ToolStripItem[] { openBrowserMenu.ToolItem }; }
		}

		///<summary>選んだ項目を取得待ちの先頭か末尾に回す</summary>
		void MoveSelected(bool forward) {
			float weight = forward ? float.MinValue : float.MaxValue;
			foreach(UrlEntry2 q in imageListBox.Model.ItemsSnapshot)
				weight = forward ? Math.Max(weight, q.Weight) : Math.Min(weight, q.Weight);
			foreach(UrlListItem r in imageListBox.SelectedItems)
				r.Entry.Weight = forward ? weight + 1 : weight - 1;
		}
		void MoveAllForwardClick(object sender,EventArgs e) {
			MoveSelected(true);
		}
		void MoveAllBackClick(object sender,EventArgs e) {
			MoveSelected(false);
		}
	}
	class IconMenuItem: ButtonMenuItem {
		IconCatalog.MenuIcon roadMark;
		public IconMenuItem(string text,IconCatalog.MenuIcon icon)
			: base(text) {
			this.roadMark = icon;
			this.Image = IconCatalog.GetImage(icon);
		}
		public IconMenuItem(IconCatalog.MenuIcon icon) {
			this.roadMark = icon;
			this.Image = IconCatalog.GetImage(icon);
		}
		public IconMenuItem(string text)
			: base(text) {
		}
		public IconMenuItem()
			: base() {
		}
		public IconCatalog.MenuIcon Icon {
			set {
				this.roadMark = value;
				this.Image = IconCatalog.GetImage(this.Icon);
			}
			get {
				return this.roadMark;
			}
		}
	}
}
