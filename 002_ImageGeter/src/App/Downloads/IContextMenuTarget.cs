using System;

namespace App.Downloads {
    /// <summary>
    /// ファイルメニューの操作対象となるアイテムを提供します。
    /// </summary>
    internal interface IContextMenuTarget {
        /// <summary>選択が変わったときに発生します。</summary>
        event EventHandler SelectionChanged;

        /// <summary>選択されたアイテムを取得します。</summary>
        ThumbnailPanel[] GetSelectedItems();
    }
}
