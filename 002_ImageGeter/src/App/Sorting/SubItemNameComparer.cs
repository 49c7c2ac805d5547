/*
 * Orders entries by their SubItem's Label; entries without a SubItem come first.
 */
using System;

namespace App.Sorting
{
	internal class SubItemNameComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 x, Models.UrlEntry2 y)
		{
			// These checks run before the switch, so a missing SubItem sorts first in both orders
			// and even when Order is neither.
			if (x.SubItem == null && y.SubItem == null)
			{
				return 0;
			}
			if (x.SubItem == null)
			{
				return -1;
			}
			if (y.SubItem == null)
			{
				return 1;
			}
			string left = x.SubItem.Label;
			string right = y.SubItem.Label;
			switch (Order)
			{
				case System.Windows.Forms.SortOrder.Ascending:
					return left.CompareTo(right);
				case System.Windows.Forms.SortOrder.Descending:
					return right.CompareTo(left);
				default:
					return 0;
			}
		}
	}
}
