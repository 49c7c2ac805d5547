namespace App.Downloads {
    /// <summary>
    /// ファイルメニューを開くアイテム表示です。
    /// </summary>
    internal interface IItemView {
        /// <summary>検索に使う文字列</summary>
        string SearchText { get; }

        /// <summary>選択されたアイテムのファイルを開きます。</summary>
        void OpenSelected();
    }
}
