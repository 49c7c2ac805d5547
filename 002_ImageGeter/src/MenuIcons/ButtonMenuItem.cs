/*
 * A menu item that can lazily create a twin menu item and a twin toolbar button, both forwarding
 * their clicks to it through PerformClick. SyncEnabled and IsChecked push state to whichever twins
 * exist. Text, image, enabled and checked are copied only when a twin is created, so later changes
 * to Enabled or Checked that bypass these wrappers do not reach the twins.
 */
using System.Windows.Forms;
using Queues;
using Icons2;

namespace MenuIcons {
	class ButtonMenuItem: ToolStripMenuItem {
		ToolStripButton button;
		ToolStripMenuItem item;

		public ButtonMenuItem() {
		}
		public ButtonMenuItem(string text) : base(text) {
		}
		///<summary>押せるか</summary>
		public bool SyncEnabled {
			get { return Enabled; }
			set {
				Enabled = value;
				if(button != null)
					button.Enabled = value;
				if(item != null)
					item.Enabled = value;
			}
		}
		///<summary>他のメニューに載せる同じ働きの項目</summary>
		public ToolStripMenuItem Item {
			get {
				if(item == null) {
					// The twin is created once and reused. Its click handler calls PerformClick,
					// so it runs the same Click handlers.
					item = new ToolStripMenuItem(Text, Image, delegate { PerformClick(); });
					item.Enabled = Enabled;
					item.Checked = Checked;
				}
				return item;
			}
		}
		///<summary>ツールバーに載せる同じ働きのボタン</summary>
		public ToolStripButton ToolItem {
			get {
				if(button == null) {
					button = new ToolStripButton(Text, Image, delegate { PerformClick(); });
					button.Enabled = Enabled;
					button.Checked = Checked;
				}
				return button;
			}
		}
		///<summary>チェックされているか</summary>
		public bool IsChecked {
			get { return Checked; }
			set {
				Checked = value;
				if(button != null)
					button.Checked = value;
				if(item != null)
					item.Checked = value;
			}
		}
	}
}
