/*
 * Preset panel that turns a keyword into fifty Yahoo Japan image-search result-page URLs plus
 * fixed collection settings. The click handler asks for the keyword with a plain input dialog,
 * returns on anything but OK, and raises SelectPreset with the keyword as the title.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using App.Controls;

namespace Views
{
	/// <summary>
	/// Yahoo画像検索プリセット//
	/// </summary>
	class YahooPresetPanel : PresetPanel
	{
		public YahooPresetPanel()
		{
			this.actionButton.Text = "Yahoo!画像検索";
			this.descriptionLabel.Text = "Yahoo!の画像検索ページからの収集条件を設定します";
			this.actionButton.Click += this.actionButton_Click;
		}
		void actionButton_Click(object sender, EventArgs e)
		{
			StringInputDialog dialog = new StringInputDialog();

			dialog.DialogTitle = "Yahoo!画像検索ページを登録する";
			dialog.PromptText = "検索キーワードを設定してください";

			DialogResult result = dialog.ShowDialog();

			if (result != DialogResult.OK)
				return;

			PresetEventArgs pse = YahooPresetPanel.CreateYahooSearchPreset(dialog.EnteredText);

			pse.Title = dialog.EnteredText;
			this.OnSelectPreset(pse);
		}
		/// <summary>
		/// Yahoo画像検索適用//
		/// </summary>
		/// <param name="keyword">検索キーワード</param>
		/// <returns>適用されたプリセット設定</returns>
		public static PresetEventArgs CreateYahooSearchPreset(string keyword)
		{
			PresetEventArgs ps = new PresetEventArgs();

			string[] urls = new string[50];
			for (int i = 0; i < 50; i++)
			{
				string s = @"http://image.search.yahoo.co.jp/search?p=";

				// The keyword is percent-encoded byte by byte, in the same way as in the Google
				// preset.
				s += "%" + BitConverter.ToString(Encoding.UTF8.GetBytes(keyword)).Replace('-', '%');
				s += "&n=72&b=";
				// Each page holds 72 results (n=72) and b counts from 1, so it runs 1, 73, 145,
				// ..., 3529 as i goes from 0 to 49.
				s += ((i * 72) + 1).ToString();
				s += "&ty=all";

				urls[i] = s;
			}
			ps.Urls = urls;
			ps.SearchDepth = 1;
			ps.ConnectionCount = 2;
			ps.AllowPageLink = true;
			ps.AllowFrameLink = false;
			ps.ErrorRetryCount = 3;

			ps.MinDataSize = 30L * 1024L;
			ps.MaxDataSize = 10L * 1024L * 1024L;
			ps.BannerCancel = true;
			ps.BannerRatio = 4.0f;
			ps.DateOnSaveFolder = true;

			ps.MinSize = new Size(150, 150);

			// The site filter is listed but not enabled, while extension filtering is enabled.
			ps.SiteFilters = new string[1] { "yahoo.co.jp" };
			ps.EnableExtensionFilter = true;
			ps.ExtensionFilters = new string[2] { "jpg", "jpeg" };
			return ps;
		}
	}
}
