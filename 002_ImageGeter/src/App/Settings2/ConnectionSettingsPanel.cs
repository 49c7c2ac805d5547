/*
 * Toolbar with two numeric fields bound to application settings: maximum connections (1 to 256)
 * and bandwidth limit in Mbps (0 to 1024). Its items are built when the item list is cleared,
 * filled from the settings outside design mode, and every value change writes straight back to the
 * settings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MenuIcons;

namespace App.Settings2
{
    internal class ConnectionSettingsPanel : GroupedToolStrip
    {
		private ConnectionCountHost loadLimiter;
		private ConnectionCountHost connectionCount;

		private void InitializeComponent()
		{
			connectionCount = new ConnectionCountHost();
			loadLimiter = new ConnectionCountHost();
			ToolStripLabel toolStripLabel1 = new ToolStripLabel();
			ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
			ToolStripLabel toolStripLabel2 = new ToolStripLabel();
			ToolStripLabel toolStripLabel3 = new ToolStripLabel();
			base.SuspendLayout();
			toolStripLabel1.Name = "toolStripLabel1";
			toolStripLabel1.Size = new Size(92, 12);
			toolStripLabel1.Text = "最大コネクション数";
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 6);
			toolStripLabel2.Name = "toolStripLabel2";
			toolStripLabel2.Size = new Size(65, 12);
			toolStripLabel2.Text = "帯域制限";
			toolStripLabel3.Name = "toolStripLabel3";
			toolStripLabel3.Size = new Size(32, 12);
			toolStripLabel3.Text = "Mbps";
			connectionCount.Font = new Font("MS UI Gothic", 11f, FontStyle.Bold, GraphicsUnit.Point, 128);
			connectionCount.NumberAlignment = HorizontalAlignment.Right;
			connectionCount.Maximum = new decimal(new int[] { 256, 0, 0, 0 });
			connectionCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			connectionCount.Name = "_ConnectionCount";
			connectionCount.Size = new Size(50, 22);
			connectionCount.Text = "1";
			connectionCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
			connectionCount.ValueChanged += new EventHandler(this.OnConnectionCountChanged);
			loadLimiter.Font = new Font("MS UI Gothic", 11f, FontStyle.Bold);
			loadLimiter.NumberAlignment = HorizontalAlignment.Right;
			loadLimiter.Maximum = new decimal(new int[] { 1024, 0, 0, 0 });
			loadLimiter.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			loadLimiter.Name = "_LoadLimiter";
			loadLimiter.Size = new Size(0x3b, 22);
			loadLimiter.Text = "1";
			loadLimiter.Value = new decimal(new int[] { 1, 0, 0, 0 });
			loadLimiter.ValueChanged += new EventHandler(this.OnLoadLimitChanged);
			base.Items.AddRange(new ToolStripItem[] { toolStripLabel1, connectionCount, toolStripSeparator1, toolStripLabel2, loadLimiter, toolStripLabel3 });
			base.ResumeLayout(false);
		}

		[DefaultValue(0), Browsable(false)]
		public int ConnectionCount
		{
			get
			{
				// Before the fields are built the property reads 0 and ignores writes.
				if (connectionCount != null)
				{
					return (int)connectionCount.Value;
				}
				return 0;
			}
			set
			{
				if (connectionCount != null)
				{
					connectionCount.Value = value;
				}
			}
		}

		protected override void OnItemsClearing(EventArgs e)
		{
			// The fields are created here, not in a constructor, so they exist only after the
			// items are first cleared.
			InitializeComponent();
			if (!DesignMode)
			{
				connectionCount.Value = Core.AppContext.Settings.MaxConnections;
				loadLimiter.Value = Core.AppContext.Settings.BandwidthLimit;
			}
			base.OnItemsClearing(e);
		}

		private void OnConnectionCountChanged(object sender, EventArgs e)
		{
			Core.AppContext.Settings.MaxConnections = (int)connectionCount.Value;
		}

		private void OnLoadLimitChanged(object sender, EventArgs e)
		{
			Core.AppContext.Settings.BandwidthLimit = (int)loadLimiter.Value;
		}
    }
}
