using System.Windows.Forms;
using System.Drawing;

namespace App.Sorting
{
	internal class SizeComparer : SortableMenuItem
	{
		public override int Compare(Models.UrlEntry2 e, Models.UrlEntry2 x)
		{
			Size size1 = e.Info.ImageSize;
			Size size2 = x.Info.ImageSize;
			long num1 = size1.Width * size1.Height;
			long num2 = size2.Width * size2.Height;
			int num3 = 0;
			if (num1 < num2)
			{
				num3 = -1;
			}
			if (num2 < num1)
			{
				num3 = 1;
			}
			switch (Order)
			{
				case SortOrder.Ascending:
					return num3;
				case SortOrder.Descending:
					return -num3;
				default:
					return 0;
			}
		}
	}
}
