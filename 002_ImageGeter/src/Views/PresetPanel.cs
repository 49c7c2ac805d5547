/*
 * Base user control for one preset row: a button on the left and a description label filling the
 * rest, with the texts and the click handling supplied by subclasses. A subclass builds a
 * PresetEventArgs and calls OnSelectPreset, which raises SelectPreset for any subscribers and does
 * nothing when there are none.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Views
{
	partial class PresetPanel : UserControl
	{
		public delegate void SelectPresetHandler(object sender, PresetEventArgs e);

		protected Button actionButton;
		protected Label descriptionLabel;
		
		private SelectPresetHandler m_selectPreset;

		public PresetPanel()
		{
			this.Init();
		}

		/// <summary>
		/// プリセットが選ばれたときに発生します。
		/// </summary>
		public event SelectPresetHandler SelectPreset
		{
			// The event is backed by an explicit delegate field so that OnSelectPreset can check
			// it and invoke it.
			add { m_selectPreset += value; }
			remove { m_selectPreset -= value; }
		}

		private void Init()
		{
			this.actionButton = new Button();
			this.descriptionLabel = new Label();
			this.SuspendLayout();
			this.actionButton.FlatStyle = FlatStyle.System;
			this.actionButton.Location = new Point(0, 4);
			this.actionButton.Name = "actionButton";
			this.actionButton.Size = new Size(136, 28);
			this.actionButton.TabIndex = 0;
			// The label starts at x 144 with width 376, so it ends at the panel's 520 edge; its
			// right anchor lets it widen with the panel while the button keeps its size.
			this.descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.descriptionLabel.Location = new Point(144, 4);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new Size(376, 28);
			this.descriptionLabel.TabIndex = 1;
			this.descriptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.actionButton);
			this.Name = "PresetPanel";
			this.Size = new Size(520, 36);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// プリセットを適用させます。
		/// </summary>
		protected void OnSelectPreset(PresetEventArgs e)
		{
			if (m_selectPreset != null)
				m_selectPreset(this, e);
		}

		/// <summary>
		/// A plain bag of fields; any field a preset does not set keeps its type default (null, 0
		/// or false).
		/// </summary>
		public class PresetEventArgs : EventArgs
		{
			public string Title;
			public string[] Urls;
			public int SearchDepth;
			public int ConnectionCount;
			public bool AllowPageLink;
			public bool AllowFrameLink;
			public int ErrorRetryCount;
			public long MinDataSize;
			public long MaxDataSize;
			public bool BannerCancel;
			public float BannerRatio;
			public bool DateOnSaveFolder;
			public Size MinSize;
			public string[] SiteFilters;
			public string[] ExtensionFilters;
			public bool EnableSiteFilter;
			public bool EnableExtensionFilter;
		}
	}
}
