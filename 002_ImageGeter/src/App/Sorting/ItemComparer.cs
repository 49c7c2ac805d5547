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
        /// <param name="e">CreationName</param>
        /// <param name="x">CreationName</param>
        /// <returns></returns>
        public override int Compare(Models.UrlEntry2 e, Models.UrlEntry2 x)
        {
            // 比較して結果を保存する
            int y = 0;
            if (e.Entry.Length < x.Entry.Length) y = -1;
            if (x.Entry.Length < e.Entry.Length) y = 1;

            // 返す値をかえる
            switch (Order)
            {
                case SortOrder.Ascending:
                    return y;
                case SortOrder.Descending:
                    return -y;
                default:
                    return 0;
            }
        }
    }
}
