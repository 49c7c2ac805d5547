using System;
using System.Windows.Forms;
using System.Drawing;

namespace MenuExtensionsUi
{
    /// <summary>リストビュー項目クラス</summary>
    internal partial class MenuEntryItem : ListViewItem
    {
        private MenuExtensions.FileEntry entry;
        public MenuEntryItem(MenuExtensions.FileEntry entry)
        {
            this.entry = entry;
            Text = entry.Title;
            SubItems.Add(entry.Comment);
            Checked = entry.IsSelected;
        }
        public MenuExtensions.FileEntry Entry
        {
            get { return entry; }
        }
        public bool IsChecked
        {
            get { return Checked; }
        }
    }

    /// <summary>リストビュー表示コントロール</summary>
    internal class MenuEntryListControl : UserControl
    {
        private ListView list;
        private ColumnHeader nameColumn;
        private ColumnHeader descriptionColumn;
        private System.ComponentModel.Container components = null;
        private MenuExtensions.MenuExtensionStore store;

        public bool HasCheckedItems
        {
            get
            {
                foreach (MenuEntryItem item in list.Items)
                {
                    if (item.IsChecked)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public MenuEntryListControl()
        {

            InitializeComponent();
            store = new MenuExtensions.MenuExtensionStore(Core.AppPaths.ScriptFolder);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.list = new System.Windows.Forms.ListView();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.descriptionColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // _List
            // 
            this.list.CheckBoxes = true;
            this.list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.descriptionColumn});
            this.list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list.FullRowSelect = true;
            this.list.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.list.Location = new System.Drawing.Point(0, 0);
            this.list.Name = "_List";
            this.list.Size = new System.Drawing.Size(480, 352);
            this.list.TabIndex = 1;
            this.list.View = System.Windows.Forms.View.Details;
            // 
            // ColumnHeader1
            // 
            this.nameColumn.Text = "名称";
            this.nameColumn.Width = 229;
            // 
            // ColumnHeader2
            // 
            this.descriptionColumn.Text = "説明";
            this.descriptionColumn.Width = 236;
            // 
            // IeMenuList
            // 
            this.Controls.Add(this.list);
            this.Name = "IeMenuList";
            this.Size = new System.Drawing.Size(480, 352);
            this.ResumeLayout(false);

        }
        #region "項目取得"

        public void LoadEntries()
        {
            foreach (MenuExtensions.FileEntry item in store.Entries)
            {
                list.Items.Add(new MenuEntryItem(item));
            }
        }

        #endregion

        public void RegisterCheckedEntries()
        {
            //一度すべて削除して
            MenuExtensions.MenuExtensionStore.RemoveImageGeterEntries();

            //チェックしてあるものを追加する
            foreach (MenuEntryItem item in list.Items)
            {
                if (item.Checked)
                {
                    item.Entry.Register();
                }
            }
        }

        /// <summary>リストビューの項目名幅の割り当てを行う</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            descriptionColumn.Width = list.Width - nameColumn.Width - 4;
        }

    }
}
