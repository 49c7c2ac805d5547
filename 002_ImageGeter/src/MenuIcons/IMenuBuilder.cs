using System.Windows.Forms;

namespace MenuIcons
{
	///<summary>ツールバーに並べる項目を持つメニュー</summary>
	interface IMenuBuilder
	{
		ToolStripItem[] ToolStripItems { get; }
	}
}
