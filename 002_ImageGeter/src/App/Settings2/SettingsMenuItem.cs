/*
 * Builds a menu holding one settings entry and turns a click on that entry into this menu's
 * Selected event, sent with empty event args. The constructor creates the entry, which sits in
 * this menu's drop-down and is also reached through ToolStripItems.
 */
namespace App.Settings2
{
    class SettingsMenuItem : System.Windows.Forms.ToolStripMenuItem, MenuIcons.IMenuBuilder
    {
        IconMenuItem settingsItem;

        /// <summary>
        /// Hidden from the designer's property grid. Each read returns a new one-element array.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.ToolStripItem[] ToolStripItems
        {
            get
            {
                return new System.Windows.Forms.ToolStripItem[] {settingsItem.ToolItem};
            }
        }

        public event System.EventHandler Selected;

        void OnSelected(System.EventArgs e)
        {
            // Skips raising the event when no handler is attached.
            if (Selected != null)
                Selected.Invoke(this, e);
            return;
        }

        public SettingsMenuItem()
        {
            InitializeItems();
            return;
        }

        void InitializeItems()
        {
            settingsItem = new IconMenuItem("設定(&S)", Icons2.IconCatalog.MenuIcon.Config);
            settingsItem.Click += OnSettingsClick;
            this.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {settingsItem});
            return;
        }

        void OnSettingsClick(object sender, System.EventArgs e)
        {
            // Handlers get this menu as sender, not the clicked entry.
            OnSelected(System.EventArgs.Empty);
            return;
        }
    }
}
