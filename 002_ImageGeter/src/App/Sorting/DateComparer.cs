using System.Windows.Forms;

namespace App.Sorting
{
	internal class DateComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 e, Models.UrlEntry2 x)
		{
			int num1 = 0;
			if (e.Info.AcquiredTime.Ticks < x.Info.AcquiredTime.Ticks)
			{
				num1 = -1;
			}
			if (x.Info.AcquiredTime.Ticks < e.Info.AcquiredTime.Ticks)
			{
				num1 = 1;
			}
			switch (Order)
			{
				case SortOrder.Ascending:
					return num1;
				case SortOrder.Descending:
					return -num1;
				default:
					return 0;
			}
		}
	}
}
