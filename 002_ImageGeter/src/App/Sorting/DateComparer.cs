/*
 * Orders entries by acquisition time using Ticks, giving -1, 0 or 1; Descending flips the sign and
 * any other order makes all entries equal.
 */
using System.Windows.Forms;

namespace App.Sorting
{
	internal class DateComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 x, Models.UrlEntry2 y)
		{
			int result = 0;
			if (x.Info.AcquiredTime.Ticks < y.Info.AcquiredTime.Ticks)
			{
				result = -1;
			}
			if (y.Info.AcquiredTime.Ticks < x.Info.AcquiredTime.Ticks)
			{
				result = 1;
			}
			switch (Order)
			{
				case SortOrder.Ascending:
					return result;
				case SortOrder.Descending:
					return -result;
				default:
					return 0;
			}
		}
	}
}
