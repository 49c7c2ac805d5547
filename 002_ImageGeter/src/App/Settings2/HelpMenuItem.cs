using System;
using System.Windows.Forms;
using Icons2;
using MenuIcons;

namespace App.Settings2
{
	/// <summary>
	/// ヘルプとバージョン情報のメニュー
	/// </summary>
	class HelpMenuItem : ToolStripMenuItem, IMenuBuilder
	{
		IconMenuItem helpItem;
		IconMenuItem aboutItem;

		public HelpMenuItem()
		{
			helpItem = new IconMenuItem("ヘルプ(&H)", IconCatalog.MenuIcon.Help);
			aboutItem = new IconMenuItem("バージョン情報(&A)", IconCatalog.MenuIcon.App);
			helpItem.Click += HelpClick;
			helpItem.SyncEnabled = Core.AppPaths.HelpFile.Exists;
			aboutItem.Click += AboutClick;
			DropDownItems.AddRange(new ToolStripItem[] { helpItem, new ToolStripSeparator(), aboutItem });
		}

		public ToolStripItem[] ToolStripItems
		{
			get { return new ToolStripItem[] { helpItem.ToolItem }; }
		}

		void HelpClick(object sender, EventArgs e)
		{
			Core.ProcessLauncher.OpenUrl(Core.AppPaths.HelpFile.FullName);
		}

		void AboutClick(object sender, EventArgs e)
		{
			new AboutBox().ShowDialog(Form.ActiveForm);
		}
	}
}
