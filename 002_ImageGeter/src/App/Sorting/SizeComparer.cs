/*
 * Orders entries by image area, Width times Height, giving -1, 0 or 1; Descending flips it and
 * other orders return 0.
 */
using System.Windows.Forms;
using System.Drawing;

namespace App.Sorting
{
	internal class SizeComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 x, Models.UrlEntry2 y)
		{
			Size size1 = x.Info.ImageSize;
			Size size2 = y.Info.ImageSize;
			// For example 100x50 gives 5000 and 80x80 gives 6400, so Ascending returns -1.
			long area1 = size1.Width * size1.Height;
			long area2 = size2.Width * size2.Height;
			int result = 0;
			if (area1 < area2)
			{
				result = -1;
			}
			if (area2 < area1)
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
