/*
 * Preset panel that turns a search keyword into fifty Google image-search result-page URLs plus
 * fixed collection settings. The click handler asks for the keyword and an adult-filter choice,
 * returns on anything but OK, and raises SelectPreset with the keyword as the title. The public
 * factory never adds safe=off.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using App.Controls;

namespace Views
{
	/// <summary>
	/// Google画像検索プリセット//
	/// </summary>
	class GooglePresetPanel : PresetPanel
	{
		public GooglePresetPanel()
		{
			this.actionButton.Text = "Google画像検索";
			this.descriptionLabel.Text = "Googleの画像検索ページからの収集条件を設定します";
			this.actionButton.Click += this.actionButton_Click;
		}
		void actionButton_Click(object sender, EventArgs e)
		{
			AdultFilterDialog dialog = new AdultFilterDialog();
			dialog.DialogTitle = "Google画像検索ページを登録する";
			dialog.PromptText = "検索キーワードを設定してください";
			DialogResult result = dialog.ShowDialog();

			if (result != DialogResult.OK)
				return;

			PresetEventArgs pse = GooglePresetPanel.CreateGoogleSearchPreset(dialog.EnteredText, dialog.UnlockAdultFilter);

			pse.Title = dialog.EnteredText;
			this.OnSelectPreset(pse);
		}
		/// <summary>
		/// Google画像検索適用//
		/// </summary>
		/// <param name="keyword">検索キーワード</param>
		/// <returns>適用されたプリセット設定</returns>
		public static PresetEventArgs CreateGoogleSearchPreset(string keyword)
		{
			return GooglePresetPanel.CreateGoogleSearchPreset(keyword, false);
		}
		private static PresetEventArgs CreateGoogleSearchPreset(string keyword, bool unlockAdultFilter)
		{
			PresetEventArgs ps = new PresetEventArgs();
			string[] urls = new string[50];
			for (int i = 0; i < 50; i++)
			{
				string s = "http://www.google.co.jp/search?q=";
				// Percent-encodes every UTF-8 byte: BitConverter gives "63-61-74" for cat, which
				// becomes "%63%61%74".
				s += "%" + BitConverter.ToString(Encoding.UTF8.GetBytes(keyword)).Replace('-', '%');
				s += "&hl=ja&gbv=1&tbm=isch&prmd=ivns&start=";
				// Pages step by 20 results, so start runs 0, 20, ..., 980 as i goes from 0 to 49.
				s += (i * 20).ToString();
				s += "&sa=N";

				if (unlockAdultFilter)
					s += "&safe=off";

				urls[i] = s;
			}
			ps.Urls = urls;
			ps.SearchDepth = 1;
			ps.ConnectionCount = 2;
			ps.AllowPageLink = false;
			ps.AllowFrameLink = false;
			ps.ErrorRetryCount = 3;

			ps.MinDataSize = 30L * 1024L;
			ps.MaxDataSize = 10L * 1024L * 1024L;
			ps.BannerCancel = true;
			ps.BannerRatio = 4.0f;
			ps.DateOnSaveFolder = true;

			ps.MinSize = new Size(150, 150);

			// Site filtering is turned on for the two Google hosts, while extension filtering
			// stays off.
			ps.SiteFilters = new string[] { "www.google.co.jp", "www.google.com" };
			ps.ExtensionFilters = new string[] { "jpg", "jpeg" };
			ps.EnableSiteFilter = true;
			return ps;
		}
	}
}
