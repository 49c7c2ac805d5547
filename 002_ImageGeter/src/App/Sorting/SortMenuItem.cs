// ========== ========== ========== ========== ==========

using System.Windows.Forms;
using Models;

namespace App.Sorting
{
	class SortMenuItem : SortableMenuItem
	{
		/// <summary>
		/// Compares entries by Url using string.CompareTo, which follows the current culture.
		/// Descending swaps the operands. Any other Order, such as None, treats every pair as
		/// equal.
		/// </summary>
		public override int Compare(UrlEntry2 x, UrlEntry2 y)
		{
			string left = x.Url;
			string right = y.Url;
			switch (Order)
			{
				case SortOrder.Ascending:
					return left.CompareTo(right);
				case SortOrder.Descending:
					return right.CompareTo(left);
				default:
					return 0;
			}
		}
	}
}

// ========== ========== ========== ========== ==========
