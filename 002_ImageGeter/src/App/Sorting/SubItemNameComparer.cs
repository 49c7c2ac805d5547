using System;

namespace App.Sorting
{
	internal class SubItemNameComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 e, Models.UrlEntry2 x)
		{
			if (e.SubItem == null && x.SubItem == null)
			{
				return 0;
			}
			if (e.SubItem == null)
			{
				return -1;
			}
			if (x.SubItem == null)
			{
				return 1;
			}
			string text1 = e.SubItem.Label;
			string text2 = x.SubItem.Label;
			switch (Order)
			{
				case System.Windows.Forms.SortOrder.Ascending:
					return text1.CompareTo(text2);
				case System.Windows.Forms.SortOrder.Descending:
					return text2.CompareTo(text1);
				default:
					return 0;
			}
		}
	}
}
