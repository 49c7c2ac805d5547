namespace Icons2 {
	partial class MainForm {
		private System.Windows.Forms.Timer refreshTimer;
		private System.Windows.Forms.Timer statusBarTimer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer progressTimer;
		private System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.Button addSiteButton;
		private System.Windows.Forms.Button removeSiteButton;
		private System.Windows.Forms.StatusBar siteListHeader;
		private System.Windows.Forms.StatusBarPanel siteListHeaderLabel;
		private System.Windows.Forms.Panel listHeader;
		private Layout.SplitPanel thumbnailPanel;
		private Layout.SplitPanel mainPanel;
		private Layout.SplitPanel siteViewPanel;
		private System.Windows.Forms.ToolStripContainer toolStripContainer;
		private App.Settings2.ConnectionSettingsPanel connectionToolStrip;
		private MenuIcons.GroupedToolStrip fileControlToolStrip;
		private MenuIcons.GroupedToolStrip optionToolStrip;
		private System.Windows.Forms.MenuStrip mainMenu;
		private App.Settings2.SiteMenuItem siteMenu;
		private App.Settings2.ListContextMenu urlMenu;
		private App.Settings2.FileContextMenu panelMenu;
		private App.Settings2.LayoutMenuItem layoutMenu;
		private App.Settings2.SettingsMenuItem optionMenu;
		private App.Settings2.HelpMenuItem helpMenu;
		private System.Windows.Forms.Panel siteButtonPanel;
		private App.Settings2.ConnectionToolStrip siteConnectToolBar;
		private TrayHost trayHost;
		private MenuIcons.GroupedToolStrip siteUrlToolStrip;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Panel rightPanel;
			MenuIcons.ToolStripGroup panelGroup, layoutGroup, optionGroup, helpGroup, siteGroup, urlGroup;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.refreshTimer = new System.Windows.Forms.Timer(this.components);
			this.statusBarTimer = new System.Windows.Forms.Timer(this.components);
			this.progressTimer = new System.Windows.Forms.Timer(this.components);
			this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.mainPanel = new Layout.SplitPanel();
			this.siteViewPanel = new Layout.SplitPanel();
			this.thumbnailPanel = new Layout.SplitPanel();
			this.imagePanel = new Preview.PreviewPanel();
			this.thumbnailTab = new Tabs2.TabPanel();
			this.panelMenu = new App.Settings2.FileContextMenu();
			this.urls = new ListItems.RecordListView();
			this.listHeader = new System.Windows.Forms.Panel();
			this.siteStatus = new ConnectionStatusBar();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.siteTreeView = new App.TreeItems.NodeTreeView();
			this.siteListHeader = new System.Windows.Forms.StatusBar();
			this.siteListHeaderLabel = new System.Windows.Forms.StatusBarPanel();
			this.siteButtonPanel = new System.Windows.Forms.Panel();
			this.removeSiteButton = new System.Windows.Forms.Button();
			this.addSiteButton = new System.Windows.Forms.Button();
			this.siteMenu = new App.Settings2.SiteMenuItem();
			this.urlMenu = new App.Settings2.ListContextMenu();
			this.layoutMenu = new App.Settings2.LayoutMenuItem();
			this.optionMenu = new App.Settings2.SettingsMenuItem();
			this.helpMenu = new App.Settings2.HelpMenuItem();
			this.connectionToolStrip = new App.Settings2.ConnectionSettingsPanel();
			this.fileControlToolStrip = new MenuIcons.GroupedToolStrip();
			this.optionToolStrip = new MenuIcons.GroupedToolStrip();
			this.siteConnectToolBar = new App.Settings2.ConnectionToolStrip();
			this.siteUrlToolStrip = new MenuIcons.GroupedToolStrip();
			this.totalStatus = new ConnectionStatusBar();
			this.trayHost = new TrayHost();
			rightPanel = new System.Windows.Forms.Panel();
			panelGroup = new MenuIcons.ToolStripGroup();
			layoutGroup = new MenuIcons.ToolStripGroup();
			optionGroup = new MenuIcons.ToolStripGroup();
			helpGroup = new MenuIcons.ToolStripGroup();
			siteGroup = new MenuIcons.ToolStripGroup();
			urlGroup = new MenuIcons.ToolStripGroup();
			this.toolStripContainer.ContentPanel.SuspendLayout();
			this.toolStripContainer.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer.SuspendLayout();
			this.mainMenu.SuspendLayout();
			this.mainPanel.SuspendLayout();
			rightPanel.SuspendLayout();
			this.siteViewPanel.SuspendLayout();
			this.thumbnailPanel.SuspendLayout();
			this.listHeader.SuspendLayout();
			this.leftPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.siteListHeaderLabel)).BeginInit();
			this.siteButtonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _Timer
			// 
			this.refreshTimer.Tick += new System.EventHandler(this.RefreshTimer_Tick);
			// 
			// _StatusBarTimer
			// 
			this.statusBarTimer.Interval = 1000;
			this.statusBarTimer.Tick += new System.EventHandler(this.StatusBarTimer_Tick);
			// 
			// _ProgressTimer
			// 
			this.progressTimer.Tick += new System.EventHandler(this.ProgressTimer_Tick);
			// 
			// _ToolStripContainer
			// 
			// 
			// _ToolStripContainer.ContentPanel
			// 
			this.toolStripContainer.ContentPanel.Controls.Add(this.mainPanel);
			this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(791, 320);
			this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer.Name = "_ToolStripContainer";
			this.toolStripContainer.Size = new System.Drawing.Size(791, 469);
			this.toolStripContainer.TabIndex = 24;
			this.toolStripContainer.Text = "toolStripContainer2";
			// 
			// _ToolStripContainer.TopToolStripPanel
			// 
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.mainMenu);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.connectionToolStrip);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.fileControlToolStrip);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.optionToolStrip);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.siteConnectToolBar);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.siteUrlToolStrip);
			// 
			// _MainMenu
			// 
			this.mainMenu.AutoSize = false;
			this.mainMenu.Dock = System.Windows.Forms.DockStyle.None;
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.siteMenu,
            this.urlMenu,
            this.panelMenu,
            this.layoutMenu,
            this.optionMenu,
            this.helpMenu});
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.Name = "_MainMenu";
			this.mainMenu.Size = new System.Drawing.Size(791, 24);
			this.mainMenu.TabIndex = 26;
			this.mainMenu.Text = "MainMenu";
			// 
			// _MainPanel
			// 
			this.mainPanel.Controls.Add(rightPanel);
			this.mainPanel.Controls.Add(this.leftPanel);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Sidebar = this.leftPanel;
			this.mainPanel.SidebarDock = System.Windows.Forms.DockStyle.Left;
			this.mainPanel.Location = new System.Drawing.Point(0, 0);
			this.mainPanel.SplitterMinSize = 150;
			this.mainPanel.Name = "_MainPanel";
			this.mainPanel.Content = rightPanel;
			this.mainPanel.Size = new System.Drawing.Size(791, 320);
			this.mainPanel.SplitDistance = 176;
			this.mainPanel.TabIndex = 20;
			// 
			// _RightPanel
			// 
			rightPanel.Controls.Add(this.siteViewPanel);
			rightPanel.Controls.Add(this.listHeader);
			rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			rightPanel.Location = new System.Drawing.Point(182, 0);
			rightPanel.Name = "_RightPanel";
			rightPanel.Size = new System.Drawing.Size(609, 320);
			rightPanel.TabIndex = 19;
			// 
			// _SiteViewPanel
			// 
			this.siteViewPanel.Controls.Add(this.thumbnailPanel);
			this.siteViewPanel.Controls.Add(this.urls);
			this.siteViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.siteViewPanel.Sidebar = this.urls;
			this.siteViewPanel.Location = new System.Drawing.Point(0, 24);
			this.siteViewPanel.PanelMinSize = 50;
			this.siteViewPanel.SplitterMinSize = 50;
			this.siteViewPanel.Name = "_SiteViewPanel";
			this.siteViewPanel.Content = this.thumbnailPanel;
			this.siteViewPanel.Size = new System.Drawing.Size(609, 296);
			this.siteViewPanel.SplitDistance = 224;
			this.siteViewPanel.TabIndex = 18;
			// 
			// _ThumbnailPanel
			// 
			this.thumbnailPanel.Controls.Add(this.imagePanel);
			this.thumbnailPanel.Controls.Add(this.thumbnailTab);
			this.thumbnailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.thumbnailPanel.Sidebar = this.thumbnailTab;
			this.thumbnailPanel.SidebarDock = System.Windows.Forms.DockStyle.Right;
			this.thumbnailPanel.Location = new System.Drawing.Point(0, 230);
			this.thumbnailPanel.PanelMinSize = 50;
			this.thumbnailPanel.SplitterMinSize = 100;
			this.thumbnailPanel.Name = "_ThumbnailPanel";
			this.thumbnailPanel.Content = this.imagePanel;
			this.thumbnailPanel.Expanded = false;
			this.thumbnailPanel.Size = new System.Drawing.Size(609, 66);
			this.thumbnailPanel.SplitDistance = 623;
			this.thumbnailPanel.TabIndex = 18;
			// 
			// _ImagePanel
			// 
			this.imagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imagePanel.ShowStatusBar = false;
			this.imagePanel.Location = new System.Drawing.Point(0, 0);
			this.imagePanel.Name = "_ImagePanel";
			this.imagePanel.Size = new System.Drawing.Size(251, 532);
			this.imagePanel.TabIndex = 21;
			this.imagePanel.TabControl = null;
			this.imagePanel.ContentChanged += new System.EventHandler(this.ImagePanel_ContentChanged);
			// 
			// _ThumbnailTab
			// 
			this.thumbnailTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.thumbnailTab.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.thumbnailTab.Location = new System.Drawing.Point(0, 0);
			this.thumbnailTab.Multiline = true;
			this.thumbnailTab.Name = "_ThumbnailTab";
			this.thumbnailTab.ContextMenuItem = this.panelMenu;
			this.thumbnailTab.SelectedIndex = 0;
			this.thumbnailTab.Size = new System.Drawing.Size(609, 66);
			this.thumbnailTab.TabIndex = 20;
			this.thumbnailTab.Manager = null;
			// 
			// _PanelMenu
			// 
			this.panelMenu.Name = "_PanelMenu";
			this.panelMenu.Selection = null;
			this.panelMenu.Size = new System.Drawing.Size(81, 20);
			this.panelMenu.Text = "サムネイル(&T)";
			// 
			// _Urls
			// 
			this.urls.AllowColumnReorder = true;
			this.urls.Dock = System.Windows.Forms.DockStyle.Top;
			this.urls.FullRowSelect = true;
			this.urls.GridLines = true;
			this.urls.Location = new System.Drawing.Point(0, 0);
			this.urls.Name = "_Urls";
			this.urls.Size = new System.Drawing.Size(609, 224);
			this.urls.TabIndex = 17;
			this.urls.Model = null;
			this.urls.UseCompatibleStateImageBehavior = false;
			this.urls.View = System.Windows.Forms.View.Details;
			// 
			// _ListHeader
			// 
			this.listHeader.Controls.Add(this.siteStatus);
			this.listHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.listHeader.Location = new System.Drawing.Point(0, 0);
			this.listHeader.Name = "_ListHeader";
			this.listHeader.Size = new System.Drawing.Size(609, 24);
			this.listHeader.TabIndex = 12;
			// 
			// _SiteStatus
			// 
			this.siteStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.siteStatus.Location = new System.Drawing.Point(0, 0);
			this.siteStatus.Name = "_SiteStatus";
			this.siteStatus.ShowPanels = true;
			this.siteStatus.Size = new System.Drawing.Size(609, 24);
			this.siteStatus.SizingGrip = false;
			this.siteStatus.TabIndex = 0;
			// 
			// _LeftPanel
			// 
			this.leftPanel.Controls.Add(this.siteTreeView);
			this.leftPanel.Controls.Add(this.siteListHeader);
			this.leftPanel.Controls.Add(this.siteButtonPanel);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "_LeftPanel";
			this.leftPanel.Size = new System.Drawing.Size(176, 320);
			this.leftPanel.TabIndex = 8;
			// 
			// _SiteTreeView
			// 
			this.siteTreeView.AllowDrop = true;
			this.siteTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.siteTreeView.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.siteTreeView.FullRowSelect = true;
			this.siteTreeView.HideSelection = false;
			this.siteTreeView.ImageIndex = 0;
			this.siteTreeView.Location = new System.Drawing.Point(0, 24);
			this.siteTreeView.Name = "_SiteTreeView";
			this.siteTreeView.SelectedImageIndex = 0;
			this.siteTreeView.ShowRootLines = false;
			this.siteTreeView.Size = new System.Drawing.Size(176, 272);
			this.siteTreeView.TabIndex = 4;
			this.siteTreeView.NodeSelected += new App.TreeItems.NodeTreeView.NodeEventHandler(this.SiteTreeView_NodeSelected);
			// 
			// _SiteListHeader
			// 
			this.siteListHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.siteListHeader.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.siteListHeader.Location = new System.Drawing.Point(0, 0);
			this.siteListHeader.Name = "_SiteListHeader";
			this.siteListHeader.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.siteListHeaderLabel});
			this.siteListHeader.ShowPanels = true;
			this.siteListHeader.Size = new System.Drawing.Size(176, 24);
			this.siteListHeader.SizingGrip = false;
			this.siteListHeader.TabIndex = 9;
			this.siteListHeader.Text = "statusBar1";
			// 
			// _SiteListHeaderLabel
			// 
			this.siteListHeaderLabel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.siteListHeaderLabel.Name = "_SiteListHeaderLabel";
			this.siteListHeaderLabel.Text = "サイト一覧";
			this.siteListHeaderLabel.Width = 176;
			// 
			// _SiteButtonPanel
			// 
			this.siteButtonPanel.Controls.Add(this.removeSiteButton);
			this.siteButtonPanel.Controls.Add(this.addSiteButton);
			this.siteButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.siteButtonPanel.Location = new System.Drawing.Point(0, 296);
			this.siteButtonPanel.Name = "_SiteButtonPanel";
			this.siteButtonPanel.Size = new System.Drawing.Size(176, 24);
			this.siteButtonPanel.TabIndex = 8;
			this.siteButtonPanel.Resize += new System.EventHandler(this.SiteButtonPanel_Resize);
			// 
			// _RemoveSiteButton
			// 
			this.removeSiteButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.removeSiteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.removeSiteButton.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.removeSiteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.removeSiteButton.Location = new System.Drawing.Point(88, 0);
			this.removeSiteButton.Name = "_RemoveSiteButton";
			this.removeSiteButton.Size = new System.Drawing.Size(88, 24);
			this.removeSiteButton.TabIndex = 9;
			this.removeSiteButton.Text = "削除";
			this.removeSiteButton.Click += new System.EventHandler(this.RemoveSiteButton_Click);
			// 
			// _AddSiteButton
			// 
			this.addSiteButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.addSiteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.addSiteButton.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.addSiteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.addSiteButton.Location = new System.Drawing.Point(0, 0);
			this.addSiteButton.Name = "_AddSiteButton";
			this.addSiteButton.Size = new System.Drawing.Size(88, 24);
			this.addSiteButton.TabIndex = 8;
			this.addSiteButton.Text = "追加";
			this.addSiteButton.Click += new System.EventHandler(this.AddSiteButton_Click);
			// 
			// _SiteMenu
			// 
			this.siteMenu.Name = "_SiteMenu";
			this.siteMenu.TreeView = this.siteTreeView;
			this.siteMenu.Size = new System.Drawing.Size(59, 20);
			this.siteMenu.Text = "サイト(&S)";
			// 
			// _UrlMenu
			// 
			this.urlMenu.Name = "_UrlMenu";
			this.urlMenu.ListView = this.urls;
			this.urlMenu.Size = new System.Drawing.Size(55, 20);
			this.urlMenu.Text = "URL(&U)";
			// 
			// _LayoutMenu
			// 
			this.layoutMenu.Name = "_LayoutMenu";
			this.layoutMenu.Size = new System.Drawing.Size(77, 20);
			this.layoutMenu.Text = "ウィンドウ(&W)";
			this.layoutMenu.StateChanged += new App.Settings2.LayoutMenuItem.LayoutStateHandler(this.LayoutMenu_StateChanged);
			// 
			// _OptionMenu
			// 
			this.optionMenu.Name = "_OptionMenu";
			this.optionMenu.Size = new System.Drawing.Size(76, 20);
			this.optionMenu.Text = "オプション(&O)";
			this.optionMenu.Selected += new System.EventHandler(this.OptionMenu_Selected);
			// 
			// _HelpMenu
			// 
			this.helpMenu.Name = "_HelpMenu";
			this.helpMenu.Size = new System.Drawing.Size(62, 20);
			this.helpMenu.Text = "ヘルプ(&H)";
			// 
			// _ConnectionToolStrip
			// 
			this.connectionToolStrip.ConnectionCount = 1;
			this.connectionToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.connectionToolStrip.Location = new System.Drawing.Point(3, 24);
			this.connectionToolStrip.Groups = new MenuIcons.ToolStripGroup[0];
			this.connectionToolStrip.Name = "_ConnectionToolStrip";
			this.connectionToolStrip.Size = new System.Drawing.Size(160, 25);
			this.connectionToolStrip.TabIndex = 0;
			// 
			// _FileControlToolStrip
			// 
			this.fileControlToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.fileControlToolStrip.Location = new System.Drawing.Point(3, 49);
			panelGroup.Content = this.panelMenu;
			layoutGroup.Content = this.layoutMenu;
			this.fileControlToolStrip.Groups = new MenuIcons.ToolStripGroup[] {
            panelGroup,
            layoutGroup};
			this.fileControlToolStrip.Name = "_FileControlToolStrip";
			this.fileControlToolStrip.Size = new System.Drawing.Size(225, 25);
			this.fileControlToolStrip.TabIndex = 23;
			this.fileControlToolStrip.Text = "toolStrip1";
			// 
			// _OptionToolStrip
			// 
			this.optionToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.optionToolStrip.Location = new System.Drawing.Point(63, 74);
			optionGroup.Content = this.optionMenu;
			helpGroup.Content = this.helpMenu;
			this.optionToolStrip.Groups = new MenuIcons.ToolStripGroup[] {
            optionGroup,
            helpGroup};
			this.optionToolStrip.Name = "_OptionToolStrip";
			this.optionToolStrip.Size = new System.Drawing.Size(87, 25);
			this.optionToolStrip.TabIndex = 25;
			this.optionToolStrip.Text = "toolStrip1";
			// 
			// _SiteConnectToolBar
			// 
			this.siteConnectToolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.siteConnectToolBar.Location = new System.Drawing.Point(3, 99);
			this.siteConnectToolBar.Groups = new MenuIcons.ToolStripGroup[0];
			this.siteConnectToolBar.Name = "_SiteConnectToolBar";
			this.siteConnectToolBar.Size = new System.Drawing.Size(214, 25);
			this.siteConnectToolBar.TabIndex = 27;
			// 
			// _SiteUrlToolStrip
			// 
			this.siteUrlToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.siteUrlToolStrip.Location = new System.Drawing.Point(3, 124);
			siteGroup.Content = this.siteMenu;
			urlGroup.Content = this.urlMenu;
			this.siteUrlToolStrip.Groups = new MenuIcons.ToolStripGroup[] {
            siteGroup,
            urlGroup};
			this.siteUrlToolStrip.Name = "_SiteUrlToolStrip";
			this.siteUrlToolStrip.Size = new System.Drawing.Size(260, 25);
			this.siteUrlToolStrip.TabIndex = 28;
			// 
			// _TotalStatus
			// 
			this.totalStatus.Location = new System.Drawing.Point(0, 469);
			this.totalStatus.Name = "_TotalStatus";
			this.totalStatus.ShowPanels = true;
			this.totalStatus.Size = new System.Drawing.Size(791, 22);
			this.totalStatus.TabIndex = 13;
			// 
			// _TrayHost
			// 
			this.trayHost.OwnerForm = this;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(791, 491);
			this.Controls.Add(this.toolStripContainer);
			this.Controls.Add(this.totalStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.toolStripContainer.ContentPanel.ResumeLayout(false);
			this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer.TopToolStripPanel.PerformLayout();
			this.toolStripContainer.ResumeLayout(false);
			this.toolStripContainer.PerformLayout();
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.mainPanel.ResumeLayout(false);
			rightPanel.ResumeLayout(false);
			this.siteViewPanel.ResumeLayout(false);
			this.thumbnailPanel.ResumeLayout(false);
			this.listHeader.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.siteListHeaderLabel)).EndInit();
			this.siteButtonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
