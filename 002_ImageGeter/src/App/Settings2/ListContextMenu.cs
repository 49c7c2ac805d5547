/*
 * Builds the right-click menu for a URL list that opens selected entries in the browser and moves
 * them to the front or back of the fetch order. Assigning ListView gives the view a new
 * ContextMenuStrip and attaches this menu to it. The base class raises MenuOpening before each
 * display, and UpdateMenuItems then re-enables items from the current selection. Moving rewrites
 * entry weights relative to the highest or lowest weight in the model snapshot.
 */
using System;
using System.Windows.Forms;
using MenuIcons;
using ListItems;
using Models;
using Icons2;

namespace App.Settings2 {
	partial class ListContextMenu: OpeningMenuItem, IMenuBuilder {
		IconMenuItem openBrowserMenu;
		IconMenuItem moveBackMenu;
		IconMenuItem moveForwardMenu;
		RecordListView listView;

		public ListContextMenu() {
			InitializeComponent();
		}

		///<summary>選択数に応じてメニューを切り替える</summary>
		void UpdateMenuItems() {
			// Move items: nothing selected disables both, one selected enables both, and several
			// selected enable only "fetch first".
			int countItems = listView.SelectedItems.Count;
			switch(countItems) {
			case 0:
				moveBackMenu.SyncEnabled = false;
				moveForwardMenu.SyncEnabled = false;
				break;
			case 1:
				moveBackMenu.SyncEnabled = true;
				moveForwardMenu.SyncEnabled = true;
				break;
			default:
				moveBackMenu.SyncEnabled = false;
				moveForwardMenu.SyncEnabled = true;
				break;
			}
			// The browser item needs exactly one selected entry that is Ready and not Finished.
			// With two or more selected, no case matches and the item keeps its previous enabled
			// state.
			switch(listView.SelectedItems.Count) {
			case 0:
				openBrowserMenu.SyncEnabled = false;
				break;
			case 1:
				openBrowserMenu.SyncEnabled = false;
				foreach(UrlListItem r in listView.SelectedItems) {
					UrlEntry2 entry = r.Entry;
					if(entry.Status == UrlEntry2.ConnectStatus.Ready && entry.Activity != UrlEntry2.ActivityState.Finished) {
						openBrowserMenu.SyncEnabled = true;
						break;
					}
				}
				break;
			}
		}
		void OpenBrowserClick(object sender,EventArgs e) {
			foreach(UrlListItem r in this.listView.SelectedItems)
				Core.ProcessLauncher.OpenInPreferredBrowser(r.Entry.Label);
		}
		void MenuOpeningHandler(object sender,EventArgs e) {
			UpdateMenuItems();
		}

		void InitializeComponent() {
			openBrowserMenu = new IconMenuItem("ブラウザで開く(&B)", IconCatalog.MenuIcon.UrlConnect);
			moveForwardMenu = new IconMenuItem("先に取得(&F)");
			moveBackMenu = new IconMenuItem("後で取得(&L)");
			openBrowserMenu.Click += new EventHandler(OpenBrowserClick);
			moveForwardMenu.Click += new EventHandler(MoveAllForwardClick);
			moveBackMenu.Click += new EventHandler(MoveAllBackClick);
			MenuOpening += new EventHandler(MenuOpeningHandler);
			AddItems(new ToolStripItem[] { openBrowserMenu, new ToolStripSeparator(), moveForwardMenu, moveBackMenu });
		}

		///<summary>表示するURL一覧</summary>
		public RecordListView ListView {
			get { return listView; }
			set {
				listView = value;
				// A fresh strip is created on every assignment, and AttachToContextMenu hooks its
				// Opening event so the menu items are moved into it on display.
				listView.ContextMenuStrip = new ContextMenuStrip();
				AttachToContextMenu(listView.ContextMenuStrip);
			}
		}

		public ToolStripItem[] ToolStripItems {
			// Only the browser command is offered for a toolbar, as the button twin of
			// openBrowserMenu.
			get { return new ToolStripItem[] { openBrowserMenu.ToolItem }; }
		}

		///<summary>選んだ項目を取得待ちの先頭か末尾に回す</summary>
		void MoveSelected(bool forward) {
			// The scan includes the selected entries themselves. For example, weights 1, 5 and 3
			// give 6 for every selected entry when moving forward and 0 when moving back.
			float weight = forward ? float.MinValue : float.MaxValue;
			foreach(UrlEntry2 q in listView.Model.ItemsSnapshot)
				weight = forward ? Math.Max(weight, q.Weight) : Math.Min(weight, q.Weight);
			foreach(UrlListItem r in listView.SelectedItems)
				r.Entry.Weight = forward ? weight + 1 : weight - 1;
		}
		void MoveAllForwardClick(object sender,EventArgs e) {
			MoveSelected(true);
		}
		void MoveAllBackClick(object sender,EventArgs e) {
			MoveSelected(false);
		}
	}
	/// <summary>
	/// A ButtonMenuItem that also remembers an IconCatalog icon. Setting Icon reloads Image from
	/// the catalog.
	/// </summary>
	class IconMenuItem: ButtonMenuItem {
		IconCatalog.MenuIcon icon;
		public IconMenuItem(string text,IconCatalog.MenuIcon icon)
			: base(text) {
			this.icon = icon;
			this.Image = IconCatalog.GetImage(icon);
		}
		public IconMenuItem(IconCatalog.MenuIcon icon) {
			this.icon = icon;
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
				this.icon = value;
				this.Image = IconCatalog.GetImage(this.Icon);
			}
			get {
				return this.icon;
			}
		}
	}
}
