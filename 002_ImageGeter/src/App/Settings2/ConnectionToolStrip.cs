// ========== ========== ========== ========== ==========

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Icons2;
using MenuIcons;
using Models;

namespace App.Settings2
{
	/// <summary>
	/// サイトの接続数を設定するツールバー
	/// </summary>
	partial class ConnectionToolStrip : GroupedToolStrip
	{
		ToolStripButton _AddConnection;
		ConnectionCountHost _ConnectionCount;
		ToolStripButton _RemoveConnection;
		ToolStripButton _ConnectionLimiter;
		/// <summary>
		/// The site whose filter settings these controls show and write. It is null while no site
		/// is selected.
		/// </summary>
		DownloadManager currentSite;

		[DefaultValue(null)]
		[Browsable(false)]
		public DownloadManager CurrentSite
		{
			get { return currentSite; }
			set
			{
				// Clearing the field first makes the ValueChanged and CheckedChanged handlers
				// return early while the controls are refilled. Without this, loading a site would
				// save its own values back and turn off its parent-setting flag.
				currentSite = null;
				_ConnectionCount.Enabled = _ConnectionLimiter.Enabled = value != null;
				// With no site the count shows 0. That value is allowed because the designer sets
				// Minimum to 0.
				_ConnectionCount.Value = value == null ? 0m : value.FilterSettings.MaxConnectionCount;
				_ConnectionLimiter.Checked = value != null && value.FilterSettings.ConnectionCountLimiter;
				currentSite = value;
			}
		}

		/// <summary>
		/// サイトの最大コネクション数を保存する
		/// </summary>
		void OnConnectionCountChanged(object sender, EventArgs e)
		{
			if (currentSite == null) return;
			// 表示中の値(親の設定を使っていれば親の値)をこのサイト自身の設定にする
			currentSite.FilterSettings.Data.MaxConnectionCount = (int)_ConnectionCount.Value;
			currentSite.FilterSettings.Data.ConnectionCountLimiter = _ConnectionLimiter.Checked;
			currentSite.FilterSettings.Data.UsesParentSetting_ConnectionLimiter = false;
			currentSite.FilterSettings.Save();
		}

		/// <summary>
		/// サイトの接続数制限の有無を保存する
		/// </summary>
		void OnConnectionLimiterCheckedChanged(object sender, EventArgs e)
		{
			// Reuses the count handler so that toggling the limiter also saves the current count.
			OnConnectionCountChanged(sender, e);
		}

		protected override void OnItemsClearing(EventArgs e)
		{
			// GroupedToolStrip calls this after Items.Clear and before adding group items. Each
			// rebuild therefore recreates these controls and places them first on the strip.
			InitializeComponent();

			_AddConnection.Image = IconCatalog.GetImage(IconCatalog.MenuIcon.AddConnection);
			_RemoveConnection.Image = IconCatalog.GetImage(IconCatalog.MenuIcon.RemoveConnection);
			_ConnectionLimiter.Image = IconCatalog.GetImage(IconCatalog.MenuIcon.Filter);

			// The fresh controls start disabled at 0, the same state CurrentSite sets for a null
			// site.
			_ConnectionCount.Value = 0m;
			_ConnectionCount.Enabled = false;
			_ConnectionLimiter.Enabled = false;

			base.OnItemsClearing(e);
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.ToolStripLabel toolStripLabel1;
			System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionToolStrip));
			this._AddConnection = new System.Windows.Forms.ToolStripButton();
			this._RemoveConnection = new System.Windows.Forms.ToolStripButton();
			this._ConnectionCount = new MenuIcons.ConnectionCountHost();
			this._ConnectionLimiter = new System.Windows.Forms.ToolStripButton();
			toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.SuspendLayout();
			// 
			// toolStripLabel1
			// 
			toolStripLabel1.Name = "toolStripLabel1";
			toolStripLabel1.Size = new System.Drawing.Size(129, 12);
			toolStripLabel1.Text = "サイトの最大コネクション数";
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new System.Drawing.Size(6, 6);
			toolStripSeparator1.Visible = false;
			// 
			// _AddConnection
			// 
			this._AddConnection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._AddConnection.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._AddConnection.Name = "_AddConnection";
			this._AddConnection.Size = new System.Drawing.Size(23, 4);
			this._AddConnection.Text = "増加";
			this._AddConnection.ToolTipText = "コネクション数を増やす";
			this._AddConnection.Visible = false;
			this._AddConnection.Click += new System.EventHandler(this.OnAddConnectionClick);
			// 
			// _RemoveConnection
			// 
			this._RemoveConnection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._RemoveConnection.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._RemoveConnection.Name = "_RemoveConnection";
			this._RemoveConnection.Size = new System.Drawing.Size(23, 4);
			this._RemoveConnection.Text = "減少";
			this._RemoveConnection.ToolTipText = "コネクション数を減らす";
			this._RemoveConnection.Visible = false;
			this._RemoveConnection.Click += new System.EventHandler(this.OnRemoveConnectionClick);
			// 
			// _ConnectionCount
			// 
			this._ConnectionCount.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ConnectionCount.NumberAlignment = System.Windows.Forms.HorizontalAlignment.Right;
			this._ConnectionCount.Maximum = new decimal(new int[] { 256, 0, 0, 0 });
			this._ConnectionCount.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this._ConnectionCount.Name = "_ConnectionCount";
			this._ConnectionCount.Size = new System.Drawing.Size(50, 22);
			this._ConnectionCount.Text = "1";
			this._ConnectionCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._ConnectionCount.ValueChanged += new System.EventHandler(this.OnConnectionCountChanged);
			// 
			// _ConnectionLimiter
			// 
			this._ConnectionLimiter.CheckOnClick = true;
			this._ConnectionLimiter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._ConnectionLimiter.Image = ((System.Drawing.Image)(resources.GetObject("_ConnectionLimiter.Image")));
			this._ConnectionLimiter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._ConnectionLimiter.Name = "_ConnectionLimiter";
			this._ConnectionLimiter.Size = new System.Drawing.Size(23, 20);
			this._ConnectionLimiter.Text = "toolStripButton1";
			this._ConnectionLimiter.ToolTipText = "接続数制限を行う";
			this._ConnectionLimiter.CheckedChanged += new System.EventHandler(this.OnConnectionLimiterCheckedChanged);
			// 
			// ConnectionToolStrip
			// 
			this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				toolStripLabel1,
				this._ConnectionCount,
				this._ConnectionLimiter,
				this._AddConnection,
				this._RemoveConnection,
				toolStripSeparator1});
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The check keeps the value within the designer Maximum of 256, because NumericUpDown
		/// throws when Value goes past Maximum. At 255 one click gives 256, and further clicks do
		/// nothing. The increment also raises ValueChanged, which saves the value to the current
		/// site.
		/// </summary>
		void OnAddConnectionClick(object sender, EventArgs e)
		{
			if (_ConnectionCount.Value < 256m)
			{
				_ConnectionCount.Value++;
				Core.AppContext.Settings.MaxConnectionsPerSite = (int)_ConnectionCount.Value;
			}
		}

		/// <summary>
		/// The value never goes below 1, even though Minimum is 0. At 1 a click does nothing; at 2
		/// it drops to 1.
		/// </summary>
		void OnRemoveConnectionClick(object sender, EventArgs e)
		{
			if (1m < _ConnectionCount.Value)
			{
				_ConnectionCount.Value--;
				Core.AppContext.Settings.MaxConnectionsPerSite = (int)_ConnectionCount.Value;
			}
		}
	}
}

// ========== ========== ========== ========== ==========
