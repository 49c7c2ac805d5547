using System;
using System.Windows.Forms;

namespace App.Sorting
{
	internal class NameComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 e, Models.UrlEntry2 x)
		{
			string text1 = e.Label;
			string text2 = x.Label;
			switch (Order)
			{
				case SortOrder.Ascending:
					return text1.CompareTo(text2);
				case SortOrder.Descending:
					return text2.CompareTo(text1);
				default:
					return 0;
			}
		}
	}
}
