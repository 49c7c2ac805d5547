/*
 * Orders entries by the length of their Entry value, shorter first when Order is Ascending and
 * longer first when Descending; any other order makes every pair equal.
 */
using System.Windows.Forms;

namespace App.Sorting
{
    /// <summary>
    /// CreationNameの比較情報を提供
    /// </summary>
    class ItemComparer : SortableMenuItem
    {
        /// <summary>
        /// CreationNameどうしの比較をします
        /// </summary>
        /// <param name="x">CreationName</param>
        /// <param name="y">CreationName</param>
        /// <returns></returns>
        public override int Compare(Models.UrlEntry2 x, Models.UrlEntry2 y)
        {
            // 比較して結果を保存する
            int result = 0;
            // Equal lengths leave result at 0; lengths 3 and 5 give -1, or 1 when Descending.
            if (x.Entry.Length < y.Entry.Length) result = -1;
            if (y.Entry.Length < x.Entry.Length) result = 1;

            // 返す値をかえる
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
