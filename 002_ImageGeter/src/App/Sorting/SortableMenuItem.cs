// ========== ========== ========== ========== ==========

using System.Collections.Generic;
using System.Windows.Forms;
using Models;

namespace App.Sorting
{
	/// <summary>
	/// 並び替えを行うメニュー項目
	/// </summary>
	abstract class SortableMenuItem : ToolStripMenuItem, IComparer<UrlEntry2>
	{
		/// <summary>
		/// Sort direction read by subclasses in Compare. It is a public field and starts as
		/// Ascending.
		/// </summary>
		public SortOrder Order;

		public SortableMenuItem()
		{
			Order = SortOrder.Ascending;
		}

		/// <summary>
		/// Because the menu item is itself an IComparer&lt;UrlEntry2&gt;, the item can be passed
		/// directly to a sort.
		/// </summary>
		public abstract int Compare(UrlEntry2 x, UrlEntry2 y);
	}
}

// ========== ========== ========== ========== ==========
