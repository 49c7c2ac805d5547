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
			ConnectionCountHost numericUpDown1 = connectionCount;
			int[] numArray1 = new int[4];
			numArray1[0] = 0x100;
			numericUpDown1.Maximum = new decimal(numArray1);
			ConnectionCountHost numericUpDown2 = connectionCount;
			int[] numArray2 = new int[4];
			numArray2[0] = 1;
			numericUpDown2.Minimum = new decimal(numArray2);
			connectionCount.Name = "_ConnectionCount";
			connectionCount.Size = new Size(50, 22);
			connectionCount.Text = "1";
			ConnectionCountHost numericUpDown3 = connectionCount;
			int[] numArray3 = new int[4];
			numArray3[0] = 1;
			numericUpDown3.Value = new decimal(numArray3);
			connectionCount.ValueChanged += new EventHandler(this.OnConnectionCountChanged);
			loadLimiter.Font = new Font("MS UI Gothic", 11f, FontStyle.Bold);
			loadLimiter.NumberAlignment = HorizontalAlignment.Right;
			ConnectionCountHost numericUpDown4 = loadLimiter;
			int[] numArray4 = new int[4];
			numArray4[0] = 0x400;
			numericUpDown4.Maximum = new decimal(numArray4);
			ConnectionCountHost numericUpDown5 = loadLimiter;
			int[] numArray5 = new int[4];
			numericUpDown5.Minimum = new decimal(numArray5);
			loadLimiter.Name = "_LoadLimiter";
			loadLimiter.Size = new Size(0x3b, 22);
			loadLimiter.Text = "1";
			ConnectionCountHost numericUpDown6 = loadLimiter;
			int[] numArray6 = new int[4];
			numArray6[0] = 1;
			numericUpDown6.Value = new decimal(numArray6);
			loadLimiter.ValueChanged += new EventHandler(this.OnLoadLimitChanged);
			ToolStripItemCollection items1 = base.Items;
			ToolStripItem[] itemArray1 = new ToolStripItem[6];
			itemArray1[0] = toolStripLabel1;
			itemArray1[1] = connectionCount;
			itemArray1[2] = toolStripSeparator1;
			itemArray1[3] = toolStripLabel2;
			itemArray1[4] = loadLimiter;
			itemArray1[5] = toolStripLabel3;
			items1.AddRange(itemArray1);
			base.ResumeLayout(false);
		}

		[DefaultValue(0), Browsable(false)]
		public int ConnectionCount
		{
			get
			{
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
			InitializeComponent();
			if (!DesignMode)
			{
				connectionCount.Value = Core.AppContext.Settings.MaxConnections;
				loadLimiter.Value = Core.AppContext.Settings.BandwidthLimit;
			}
			base.OnItemsClearing(e);
		}

		private void OnConnectionCountChanged(object e, EventArgs x)
		{
			Core.AppContext.Settings.MaxConnections = (int)connectionCount.Value;
		}

		private void OnLoadLimitChanged(object e, EventArgs x)
		{
			Core.AppContext.Settings.BandwidthLimit = (int)loadLimiter.Value;
		}
    }
}
