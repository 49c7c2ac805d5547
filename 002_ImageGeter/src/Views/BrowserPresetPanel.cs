/*
 * Preset panel that reads the address from a running browser window and offers it as a one-URL
 * preset. The click handler searches with Internet Explorer profiles plus other browser profiles.
 * On success it raises SelectPreset with the window title and the first URL found; otherwise it
 * asks whether to retry, until the user cancels. CreateBrowserPreset supplies the fixed collection
 * settings for that preset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrowserWindows;
using BrowserProfiles;

namespace Views
{
	/// <summary>
	/// ブラウザから抽出するプリセット//
	/// </summary>
	class BrowserPresetPanel : PresetPanel
	{
		public BrowserPresetPanel()
		{
			this.actionButton.Text = "ブラウザから抽出";
			this.descriptionLabel.Text = "ブラウザ(Internet Explorerなど)から自動で情報を読み出します";
			this.actionButton.Click += this.actionButton_Click;
		}
		void actionButton_Click(object sender, EventArgs e)
		{
			BrowserWindowFinder finder = new BrowserWindowFinder(InternetExplorerProfiles.AllProfiles);
			finder.AddProfiles(OtherBrowserProfiles.AllProfiles);
			do
			{
				if (finder.Find() && 0 < finder.Urls.Length)
				{
					PresetEventArgs pse = BrowserPresetPanel.CreateBrowserPreset();
					pse.Title = finder.Title;
					pse.Urls = new string[1] { finder.Urls[0].AbsoluteUri };
					this.OnSelectPreset(pse);
					return;
				}
			} while (MessageBox.Show("起動中のブラウザが見つかりませんでした。", "読み出しエラー", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Retry);
		}
		/// <summary>
		/// デフォルト設定適用//
		/// </summary>
		/// <returns>適用されたプリセット設定</returns>
		public static PresetEventArgs CreateBrowserPreset()
		{
			// Fields not set here, including the enable flags for site and extension filters, keep
			// their default of false.
			PresetEventArgs pse = new PresetEventArgs
			{
				SearchDepth = 0,
				ConnectionCount = 0,
				AllowPageLink = true,
				AllowFrameLink = false,
				ErrorRetryCount = 3,
				MinDataSize = 10L * 1024L,
				MaxDataSize = 10L * 1024L * 1024L,
				BannerCancel = false,
				BannerRatio = 4.0f,
				DateOnSaveFolder = false,
				MinSize = new Size(100, 100),
				SiteFilters = new string[1] {"?"},
				ExtensionFilters = new string[2] {"jpg", "jpeg"}
			};
			return pse;
		}
	}
}
