using System;
using System.Collections;
using System.Windows.Forms;

namespace Sorting {
	///<summary>列見出しのクリックで項目を並べ替える</summary>
	class ListViewSorter<T>: IComparer where T: ListViewItem {
		readonly ListView view;
		int column;
		SortOrder order = SortOrder.Ascending;

		public ListViewSorter(ListView view) {
			this.view = view;
			view.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
		}

		void OnColumnClick(object sender, ColumnClickEventArgs e) {
			order = e.Column == column && order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			column = e.Column;
			view.Sort();
		}

		public int Compare(object x, object y) {
			string a = Text((T)x), b = Text((T)y);
			double p, q;
			int r = double.TryParse(a, out p) && double.TryParse(b, out q) ? p.CompareTo(q) : string.Compare(a, b, StringComparison.CurrentCulture);
			return order == SortOrder.Descending ? -r : r;
		}

		string Text(T item) {
			return column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
		}
	}
}
