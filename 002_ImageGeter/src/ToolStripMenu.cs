using System.Windows.Forms;
using Queues;
using Icons2;

namespace MenuIcons {
	class ButtonMenuItem: ToolStripMenuItem {
		ToolStripButton button;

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
			}
		}
	}
}
