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
		
		private SelectPresetHandler m_action;

		public PresetPanel()
		{
			this.Init();
		}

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
