using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Security.Principal;

using Model;
using Watchers;
using Models;
using Serialization;
using Core;
using MenuIcons;
using Layout;
using Dialogs;
using App.Settings2;
using App.Browser;
using ListItems;
using Preview;
using Tabs2;
using App.TreeItems;
using Urls;
using Settings3;
using Binding;

namespace Icons2 {
	partial class MainForm : Form {
		// UI CORE
		private NodeTreeView siteTreeView;
		private ConnectionStatusBar totalStatus; // TOTAL STATUS
		private ConnectionStatusBar siteStatus; 
		private RecordListView urls;
		private TabPanel thumbnailTab;
		private PreviewPanel imagePanel;
		private bool isClosing;
		private DateTime timeoutAt;
		private ControlBinder binder;
		private DownloadManager manager;
		private SiteNode rootNode;
		public MainForm() {
			isClosing=false;
			InitializeComponent();
			this.Text = "ImageGeter 2.1.0";
			SetButtonImages();
			totalStatus.InitializePanels( false, true, true, false );
			siteStatus.InitializePanels( true, false, false, false );
			rootNode = new SiteNode( FolderNode.RootInstance );
			rootNode.ChildRemoved += new SiteNode.ChildRemovedHandler( this.RootNode_ChildRemoved );
			siteTreeView.RootNode = rootNode;
			imagePanel.TabControl = thumbnailTab;
			binder = new ControlBinder( Core.AppContext.WindowStore, "MainWindow" );
			binder.Bind( mainPanel );
			binder.Bind( urls );
			binder.Bind( siteViewPanel );
			binder.Bind( thumbnailPanel );
			binder.Bind( imagePanel );
			binder.Bind( this );
			binder.Bind( toolStripContainer );
			binder.Loaded += new EventHandler( this.Binder_Loaded );
			ArrangeToolStrips(
				new ToolStrip[][] {
					new ToolStrip[] { mainMenu },
					new ToolStrip[] { connectionToolStrip, siteUrlToolStrip, fileControlToolStrip, optionToolStrip },
					new ToolStrip[] { siteConnectToolBar },
				},
				this.toolStripContainer.TopToolStripPanel );
			binder.Apply();
		}
		private void ArrangeToolStrips( ToolStrip[][] toolstrips, ToolStripPanel panel ) {
			foreach( ToolStrip[] column in toolstrips )  {
				foreach( ToolStrip toolstrip in column ) {
					panel.Controls.Remove( toolstrip );
				}
			}
			int order = 0;
			for( int i=0; i <= toolstrips.GetUpperBound(0); ++i ) {
				ToolStrip[] column = toolstrips[ i ];
				foreach( ToolStrip toolstrip in column ) {
					toolstrip.TabIndex = order++;	// 行を無視してTabIndex順に並べる環境(Mono)でも同じ順になるように
					panel.Join( toolstrip, i );
				}
			}
		}
		private void ResetTimers() {
			this.refreshTimer.Enabled = false;
			this.refreshTimer.Interval = Core.AppContext.Settings.RefreshInterval;
			this.refreshTimer.Enabled = true;
			this.progressTimer.Enabled = false;
			this.progressTimer.Interval = Core.AppContext.Settings.ProgressInterval;
			this.progressTimer.Enabled = true;
		}
		private void SetButtonImages() {
			this.addSiteButton.Image = IconCatalog.GetImage( IconCatalog.MenuIcon.Add );
			this.removeSiteButton.Image = IconCatalog.GetImage( IconCatalog.MenuIcon.Remove );
		}
		protected override void Dispose( bool disposing ) {
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void AddSiteButton_Click( object sender,EventArgs e ) {
			siteMenu.AddClick( sender, e );
		}
		private void RemoveSiteButton_Click( object sender, EventArgs e ) {
			if( siteTreeView.SelectedNode == null ) { return; }
			siteTreeView.SelectedNode.Remove( this.Handle );
		}
		private void RefreshTimer_Tick( object sender, EventArgs e ) {
			if( urls != null ) { urls.RebuildItems(); }
			if( thumbnailTab != null ) { thumbnailTab.RefreshPages(); }
			siteTreeView.RefreshNodes();
		}
		private void SiteTreeView_NodeSelected( object sender, NodeTreeView.NodeEventArgs e ) {
			this.manager = e.Manager;
			UpdateManagerView();
		}
		private void SiteButtonPanel_Resize( object sender, EventArgs e ) {
			this.addSiteButton.Width = this.siteButtonPanel.Width >> 1;
			this.removeSiteButton.Width = this.siteButtonPanel.Width >> 1;
		}
		private void MainForm_Closing( object sender, System.ComponentModel.CancelEventArgs e ) {
			rootNode.Stop();
			timeoutAt = DateTime.Now.AddSeconds( AppDefaults.DefaultTimeout );
			statusBarTimer.Enabled = true;
			isClosing = true;
			addSiteButton.Enabled = false;
			removeSiteButton.Enabled = false;
			e.Cancel = true;
		}
		private void MainForm_Load( object sender, EventArgs e ) {
			rootNode.Start();
			ResetTimers();
			refreshTimer.Enabled = true;
			progressTimer.Enabled = true;
			IntPtr treeHandle = siteTreeView.Handle;	// 隠れたサイト一覧の木もここ(UIスレッド)でハンドルを作る(Mono はハンドルのないコントロールの InvokeRequired が false)
			lock( rootNode ) {	// 起動時の igc のサイトを作り終えてから Restore が木を読む
				ThreadPool.UnsafeQueueUserWorkItem( rootNode.Restore, null );
				FileWatcher.Instance.Changed += new FileWatcher.FileChangedHandler( this.FileWatcher_Changed );
				FileWatcher.Instance.IsWatching = true;
			}
		}
		private void Binder_Loaded( object sender, EventArgs e ) {
			LayoutState state = new LayoutState();
			state.SiteListVisible = this.mainPanel.SidebarVisible;
			state.UrlListVisible = this.siteViewPanel.SidebarVisible;
			state.ThumbnailsVisible = this.siteViewPanel.Expanded;
			state.PreviewVisible = this.thumbnailPanel.Expanded;
			this.layoutMenu.State = state;
		}
		private void LayoutMenu_StateChanged( object sender, LayoutMenuItem.LayoutStateEventArgs e ) {
			bool siteListChanged = this.mainPanel.SidebarVisible != e.State.SiteListVisible;
			bool urlListChanged = this.siteViewPanel.SidebarVisible != e.State.UrlListVisible;
			bool thumbnailsChanged = this.siteViewPanel.Expanded != e.State.ThumbnailsVisible;
			bool previewChanged = this.thumbnailPanel.Expanded != e.State.PreviewVisible;
			if( siteListChanged ) { this.mainPanel.SidebarVisible = e.State.SiteListVisible; }
			if( urlListChanged ) { this.siteViewPanel.SidebarVisible = e.State.UrlListVisible; }
			if( thumbnailsChanged ) { this.siteViewPanel.Expanded = e.State.ThumbnailsVisible; }
			if( previewChanged ) { this.thumbnailPanel.Expanded = e.State.PreviewVisible; }
			if( this.siteViewPanel.SidebarVisible ) { this.urls.Model = this.manager; }
			else { this.urls.Model = null; }
			if( (this.siteViewPanel.Expanded) || (PreviewWindow.IsOpen) ) { this.thumbnailTab.Manager = this.manager; }
			else { this.thumbnailTab.Manager = null; }
			if( !this.thumbnailPanel.Expanded ) { this.imagePanel.ClearPreview(); this.imagePanel.TabControl = null; }
			else { this.imagePanel.TabControl = this.thumbnailTab; }
			e.State.SiteListVisible = this.mainPanel.SidebarVisible;
			e.State.UrlListVisible = this.siteViewPanel.SidebarVisible;
			e.State.ThumbnailsVisible = this.siteViewPanel.Expanded;
			e.State.PreviewVisible = this.thumbnailPanel.Expanded;
		}
		private void ImagePanel_ContentChanged( object sender, EventArgs e ) {
			this.thumbnailPanel.Expanded = false;
			this.imagePanel.ClearPreview();
			LayoutState state = this.layoutMenu.State;
			state.PreviewVisible = false;
			this.layoutMenu.State = state;
		}
		private void FileWatcher_Changed( object sender, FileWatcher.FileEventArgs e ) {
			lock( rootNode ) {
				SessionHolder session = new SessionHolder( e.FullPath );
				SiteNode node = rootNode.AddChild( session );
				if( session.IsActive ) { node.Activate( false, false ); }
			}
		}
		private void OptionMenu_Selected( object sender, EventArgs e ) {
			new BrowserSettingsForm().ShowDialog( this.TopLevelControl );
		}
		private void RootNode_ChildRemoved( object sender, SiteNode.ChildEventArgs e ) {
			if( Array.IndexOf( e.Node.AllSites, this.manager ) < 0 ) { return; }
			this.manager = null;
			UpdateManagerView();
		}
		private void UpdateManagerView() {
			if( this.siteViewPanel.SidebarVisible ) { this.urls.Model = this.manager; }
			else { this.urls.Model = null; }
			if( (this.siteViewPanel.Expanded) || (PreviewWindow.IsOpen) ) { this.thumbnailTab.Manager = this.manager; }
			else { this.thumbnailTab.Manager = null; }
			this.siteConnectToolBar.CurrentSite = this.manager;
			this.siteStatus.SetStatusText( this.manager == null ? string.Empty : this.manager.FilterSettings.Name );
			this.siteStatus.UpdateCounts( this.manager == null ? new DownloadManager.QueueCounts() : this.manager.Counts );
		}
		private void ProgressTimer_Tick( object sender, EventArgs e ) {
			totalStatus.UpdateCounts( DownloadManager.QueueCounts.Sum( rootNode.AllSites ) );
			if( this.manager != null ) { siteStatus.UpdateCounts( this.manager.Counts ); }
		}
		private void StatusBarTimer_Tick( object sender, EventArgs e ) {
			foreach( DownloadManager site in rootNode.AllSites ) {
				if( !site.IsIdle && DateTime.Now < timeoutAt ) { return; }
			}
			statusBarTimer.Enabled = false;
			refreshTimer.Enabled = false;
			progressTimer.Enabled = false;
			FileWatcher.Instance.IsWatching = false;
			FileWatcher.Instance.Changed -= new FileWatcher.FileChangedHandler( this.FileWatcher_Changed );
			binder.Save();
			Core.AppContext.SaveAll();
			this.Closing -= new System.ComponentModel.CancelEventHandler( this.MainForm_Closing );
			this.Close();
		}

	}
}
