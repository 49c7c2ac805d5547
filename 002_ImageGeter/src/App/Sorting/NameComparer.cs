/*
 * Orders entries by Label with String.CompareTo; Descending swaps the operands and any other order
 * returns 0.
 */
using System;
using System.Windows.Forms;

namespace App.Sorting
{
	internal class NameComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 x, Models.UrlEntry2 y)
		{
			string left = x.Label;
			string right = y.Label;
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
