/*
 * A menu item that owns a list of extra items and moves them into whichever menu is opening,
 * either its own drop-down or an attached ContextMenuStrip. Before every open it raises
 * MenuOpening so subscribers can refresh item states. The extra items are moved only when the
 * target menu differs from the last one, so items added after the first open are not placed until
 * the menu switches owners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace MenuIcons {
	class OpeningMenuItem: ToolStripMenuItem {
		///<summary>追加項目</summary>
		ToolStripItem[] extraMenu = new ToolStripItem[] { };
		///<summary>追加項目を前回つけたオーナー</summary>
		IComponent extraMenuOwner;
		Control popupOwnerControl;

		///<summary>メニューを開くコントロール</summary>
		public Control SourceControl {
			get { return popupOwnerControl; }
		}

		///<summary>表示前</summary>
		public event EventHandler MenuOpening;
		protected virtual void OnOpening(EventArgs e) {
			if(MenuOpening != null)
				MenuOpening(this, e);
		}

		///<summary>表示を更新する</summary>
		protected virtual void OnRefresh(EventArgs e) {
			OnOpening(e);
		}

		public OpeningMenuItem() {
			DropDownOpening += new EventHandler(OnDropDownOpening);
		}
		public void AttachToContextMenu(ContextMenuStrip strip) {
			// The handler captures strip, so each attached strip loads the extra items into itself
			// when it opens.
			strip.Opening += delegate(object o, CancelEventArgs e) {
				LoadMenu(strip);
			};
		}

		///<summary>追加のメニュー項目</summary>
		protected void AddItem(ToolStripItem item) {
			// Grows the array by one. AddItems builds a new array through a list instead.
			Array.Resize(ref extraMenu, extraMenu.Length + 1);
			extraMenu[extraMenu.Length - 1] = item;
		}
		protected void AddItems(ToolStripItem[] items) {
			List<ToolStripItem> list = new List<ToolStripItem>(extraMenu);
			list.AddRange(items);
			extraMenu = list.ToArray();
		}

		///<summary>メニューを更新する</summary>
		void LoadMenu(ToolStripMenuItem menu) {
			// The refresh runs before the ownership check, so item states are re-evaluated on
			// every open, not only when items move.
			OnRefresh(EventArgs.Empty);
			if(extraMenuOwner == menu)
				return;
			foreach(ToolStripItem item in extraMenu)	// Mono は他のメニューに足した項目を前のメニューから外さず、どちらにも表示しない
				item.Owner?.Items.Remove(item);
			menu.DropDownItems.AddRange(extraMenu);
			extraMenuOwner = menu;
		}

		void LoadMenu(ContextMenuStrip menu) {
			// The source control is recorded first so MenuOpening handlers can see which control
			// opened the menu.
			popupOwnerControl = menu.SourceControl;
			OnRefresh(EventArgs.Empty);
			if(extraMenuOwner == menu)
				return;
			foreach(ToolStripItem item in extraMenu)
				item.Owner?.Items.Remove(item);
			menu.Items.AddRange(extraMenu);
			extraMenuOwner = menu;
		}

		void OnDropDownOpening(object sender, EventArgs e) {
			LoadMenu(this);
		}
	}
}
