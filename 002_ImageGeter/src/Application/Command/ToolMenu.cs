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
					if(ql.ErrorState == 0 && ql.Activity != UrlEntry2.ActivityState.Finished) {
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
