// ========== ========== ========== ========== ==========

using System;
using System.Drawing;
using System.Windows.Forms;
namespace Tabs
{
	using Models;

	partial class StatisticsPanel : UserControl
	{
		Label UrlCounttitle, SaveFileCounttitle, NoFileSaveCounttitle, _UrlCount, _SaveFileCount, _NoFileSaveCount, now, histroy, _SaveFileCountH, _NoFileSaveCountH;
		Label SaveFileSizetitle, _SaveFileSize, _SaveFileSizeH;
		Label DataFileRatetitle, _DataFileRate;
		Label ErrorCounttitle, _ErrorCount;
		Button _ClearHistory;
		Label TotalText, _SaveFileCountT, _NoFileSaveCountT, _SaveFileSizeT;
		Button _InitializationUrlList;
		Label MakeDateTitle, MakeDate;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		System.ComponentModel.Container _componentContainer;

		/// <summary>
		/// The site whose items and store are shown. It is set once in the constructor.
		/// </summary>
		DownloadManager manager;

		public StatisticsPanel(DownloadManager manager, bool canReset)
		{

			InitializeComponent();

			// The manager must be set before UpdateData, which reads it.
			this.manager = manager;

			UpdateData();

			// When canReset is false, both destructive buttons stay disabled.
			_ClearHistory.Enabled = canReset;
			_InitializationUrlList.Enabled = canReset;

		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _componentContainer != null)
			{
				_componentContainer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.UrlCounttitle = new System.Windows.Forms.Label();
			this.SaveFileCounttitle = new System.Windows.Forms.Label();
			this.NoFileSaveCounttitle = new System.Windows.Forms.Label();
			this._UrlCount = new System.Windows.Forms.Label();
			this._SaveFileCount = new System.Windows.Forms.Label();
			this._NoFileSaveCount = new System.Windows.Forms.Label();
			this.now = new System.Windows.Forms.Label();
			this.histroy = new System.Windows.Forms.Label();
			this._SaveFileCountH = new System.Windows.Forms.Label();
			this._NoFileSaveCountH = new System.Windows.Forms.Label();
			this._SaveFileSizeH = new System.Windows.Forms.Label();
			this.SaveFileSizetitle = new System.Windows.Forms.Label();
			this._SaveFileSize = new System.Windows.Forms.Label();
			this.DataFileRatetitle = new System.Windows.Forms.Label();
			this._DataFileRate = new System.Windows.Forms.Label();
			this.ErrorCounttitle = new System.Windows.Forms.Label();
			this._ErrorCount = new System.Windows.Forms.Label();
			this._ClearHistory = new System.Windows.Forms.Button();
			this._SaveFileSizeT = new System.Windows.Forms.Label();
			this._NoFileSaveCountT = new System.Windows.Forms.Label();
			this._SaveFileCountT = new System.Windows.Forms.Label();
			this.TotalText = new System.Windows.Forms.Label();
			this._InitializationUrlList = new System.Windows.Forms.Button();
			this.MakeDateTitle = new System.Windows.Forms.Label();
			this.MakeDate = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// UrlCounttitle
			// 
			this.UrlCounttitle.Location = new System.Drawing.Point(8, 24);
			this.UrlCounttitle.Name = "label1";
			this.UrlCounttitle.Size = new System.Drawing.Size(224, 23);
			this.UrlCounttitle.TabIndex = 4;
			this.UrlCounttitle.Text = "リストに登録したＵＲＬの数";
			this.UrlCounttitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SaveFileCounttitle
			// 
			this.SaveFileCounttitle.Location = new System.Drawing.Point(8, 56);
			this.SaveFileCounttitle.Name = "label2";
			this.SaveFileCounttitle.Size = new System.Drawing.Size(224, 23);
			this.SaveFileCounttitle.TabIndex = 5;
			this.SaveFileCounttitle.Text = "保存をしたファイルの数";
			this.SaveFileCounttitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// NoFileSaveCounttitle
			// 
			this.NoFileSaveCounttitle.Location = new System.Drawing.Point(8, 88);
			this.NoFileSaveCounttitle.Name = "label3";
			this.NoFileSaveCounttitle.Size = new System.Drawing.Size(224, 23);
			this.NoFileSaveCounttitle.TabIndex = 6;
			this.NoFileSaveCounttitle.Text = "保存をやめたファイルの数";
			this.NoFileSaveCounttitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _UrlCount
			// 
			this._UrlCount.Location = new System.Drawing.Point(240, 24);
			this._UrlCount.Name = "_UrlCount";
			this._UrlCount.Size = new System.Drawing.Size(80, 23);
			this._UrlCount.TabIndex = 1;
			this._UrlCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _SaveFileCount
			// 
			this._SaveFileCount.Location = new System.Drawing.Point(240, 56);
			this._SaveFileCount.Name = "_SaveFileCount";
			this._SaveFileCount.Size = new System.Drawing.Size(80, 23);
			this._SaveFileCount.TabIndex = 2;
			this._SaveFileCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _NoFileSaveCount
			// 
			this._NoFileSaveCount.Location = new System.Drawing.Point(240, 88);
			this._NoFileSaveCount.Name = "_NoFileSaveCount";
			this._NoFileSaveCount.Size = new System.Drawing.Size(80, 23);
			this._NoFileSaveCount.TabIndex = 3;
			this._NoFileSaveCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// now
			// 
			this.now.Location = new System.Drawing.Point(240, 0);
			this.now.Name = "label4";
			this.now.Size = new System.Drawing.Size(80, 23);
			this.now.TabIndex = 7;
			this.now.Text = "今回";
			this.now.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// histroy
			// 
			this.histroy.Location = new System.Drawing.Point(328, 0);
			this.histroy.Name = "label5";
			this.histroy.Size = new System.Drawing.Size(80, 23);
			this.histroy.TabIndex = 8;
			this.histroy.Text = "履歴";
			this.histroy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _SaveFileCountH
			// 
			this._SaveFileCountH.Location = new System.Drawing.Point(328, 56);
			this._SaveFileCountH.Name = "_SaveFileCountH";
			this._SaveFileCountH.Size = new System.Drawing.Size(80, 23);
			this._SaveFileCountH.TabIndex = 9;
			this._SaveFileCountH.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _NoFileSaveCountH
			// 
			this._NoFileSaveCountH.Location = new System.Drawing.Point(328, 88);
			this._NoFileSaveCountH.Name = "_NoFileSaveCountH";
			this._NoFileSaveCountH.Size = new System.Drawing.Size(80, 23);
			this._NoFileSaveCountH.TabIndex = 10;
			this._NoFileSaveCountH.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _SaveFileSizeH
			// 
			this._SaveFileSizeH.Location = new System.Drawing.Point(328, 152);
			this._SaveFileSizeH.Name = "_SaveFileSizeH";
			this._SaveFileSizeH.Size = new System.Drawing.Size(80, 23);
			this._SaveFileSizeH.TabIndex = 13;
			this._SaveFileSizeH.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// SaveFileSizetitle
			// 
			this.SaveFileSizetitle.Location = new System.Drawing.Point(8, 152);
			this.SaveFileSizetitle.Name = "label7";
			this.SaveFileSizetitle.Size = new System.Drawing.Size(224, 23);
			this.SaveFileSizetitle.TabIndex = 12;
			this.SaveFileSizetitle.Text = "保存データの容量";
			this.SaveFileSizetitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _SaveFileSize
			// 
			this._SaveFileSize.Location = new System.Drawing.Point(240, 152);
			this._SaveFileSize.Name = "_SaveFileSize";
			this._SaveFileSize.Size = new System.Drawing.Size(80, 23);
			this._SaveFileSize.TabIndex = 11;
			this._SaveFileSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DataFileRatetitle
			// 
			this.DataFileRatetitle.Location = new System.Drawing.Point(8, 184);
			this.DataFileRatetitle.Name = "label10";
			this.DataFileRatetitle.Size = new System.Drawing.Size(224, 23);
			this.DataFileRatetitle.TabIndex = 15;
			this.DataFileRatetitle.Text = "サイト内のデータ割合";
			this.DataFileRatetitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _DataFileRate
			// 
			this._DataFileRate.Location = new System.Drawing.Point(240, 184);
			this._DataFileRate.Name = "_DataFileRate";
			this._DataFileRate.Size = new System.Drawing.Size(80, 23);
			this._DataFileRate.TabIndex = 14;
			this._DataFileRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ErrorCounttitle
			// 
			this.ErrorCounttitle.Location = new System.Drawing.Point(8, 120);
			this.ErrorCounttitle.Name = "label8";
			this.ErrorCounttitle.Size = new System.Drawing.Size(224, 23);
			this.ErrorCounttitle.TabIndex = 17;
			this.ErrorCounttitle.Text = "エラーが発生したＵＲＬの数";
			this.ErrorCounttitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _ErrorCount
			// 
			this._ErrorCount.Location = new System.Drawing.Point(240, 120);
			this._ErrorCount.Name = "_ErrorCount";
			this._ErrorCount.Size = new System.Drawing.Size(80, 23);
			this._ErrorCount.TabIndex = 16;
			this._ErrorCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ClearHistory
			// 
			this._ClearHistory.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._ClearHistory.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._ClearHistory.Location = new System.Drawing.Point(352, 250);
			this._ClearHistory.Name = "_ClearHistory";
			this._ClearHistory.Size = new System.Drawing.Size(152, 32);
			this._ClearHistory.TabIndex = 18;
			this._ClearHistory.Text = "履歴の削除";
			this._ClearHistory.Click += new System.EventHandler(this.OnClearHistory);
			// 
			// _SaveFileSizeT
			// 
			this._SaveFileSizeT.Location = new System.Drawing.Point(416, 152);
			this._SaveFileSizeT.Name = "_SaveFileSizeT";
			this._SaveFileSizeT.Size = new System.Drawing.Size(80, 23);
			this._SaveFileSizeT.TabIndex = 22;
			this._SaveFileSizeT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _NoFileSaveCountT
			// 
			this._NoFileSaveCountT.Location = new System.Drawing.Point(416, 88);
			this._NoFileSaveCountT.Name = "_NoFileSaveCountT";
			this._NoFileSaveCountT.Size = new System.Drawing.Size(80, 23);
			this._NoFileSaveCountT.TabIndex = 21;
			this._NoFileSaveCountT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _SaveFileCountT
			// 
			this._SaveFileCountT.Location = new System.Drawing.Point(416, 56);
			this._SaveFileCountT.Name = "_SaveFileCountT";
			this._SaveFileCountT.Size = new System.Drawing.Size(80, 23);
			this._SaveFileCountT.TabIndex = 20;
			this._SaveFileCountT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TotalText
			// 
			this.TotalText.Location = new System.Drawing.Point(416, 0);
			this.TotalText.Name = "label13";
			this.TotalText.Size = new System.Drawing.Size(80, 23);
			this.TotalText.TabIndex = 19;
			this.TotalText.Text = "全体";
			this.TotalText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _InitializationUrlList
			// 
			this._InitializationUrlList.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._InitializationUrlList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._InitializationUrlList.Location = new System.Drawing.Point(192, 250);
			this._InitializationUrlList.Name = "_InitializationUrlList";
			this._InitializationUrlList.Size = new System.Drawing.Size(152, 32);
			this._InitializationUrlList.TabIndex = 23;
			this._InitializationUrlList.Text = "ＵＲＬ一覧の初期化";
			this._InitializationUrlList.Click += new System.EventHandler(this.OnInitializationUrlList);
			// 
			// MakeDateTitle
			// 
			this.MakeDateTitle.Location = new System.Drawing.Point(8, 216);
			this.MakeDateTitle.Name = "label6";
			this.MakeDateTitle.Size = new System.Drawing.Size(224, 23);
			this.MakeDateTitle.TabIndex = 24;
			this.MakeDateTitle.Text = "作成日";
			this.MakeDateTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MakeDate
			// 
			this.MakeDate.Location = new System.Drawing.Point(240, 216);
			this.MakeDate.Name = "_MakeDate";
			this.MakeDate.Size = new System.Drawing.Size(256, 23);
			this.MakeDate.TabIndex = 25;
			this.MakeDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Panel
			// 
			this.Controls.Add(this.MakeDate);
			this.Controls.Add(this.MakeDateTitle);
			this.Controls.Add(this._InitializationUrlList);
			this.Controls.Add(this._SaveFileSizeT);
			this.Controls.Add(this._NoFileSaveCountT);
			this.Controls.Add(this._SaveFileCountT);
			this.Controls.Add(this.TotalText);
			this.Controls.Add(this._ClearHistory);
			this.Controls.Add(this.ErrorCounttitle);
			this.Controls.Add(this._ErrorCount);
			this.Controls.Add(this.DataFileRatetitle);
			this.Controls.Add(this._DataFileRate);
			this.Controls.Add(this._SaveFileSizeH);
			this.Controls.Add(this.SaveFileSizetitle);
			this.Controls.Add(this._SaveFileSize);
			this.Controls.Add(this._NoFileSaveCountH);
			this.Controls.Add(this._SaveFileCountH);
			this.Controls.Add(this.histroy);
			this.Controls.Add(this.now);
			this.Controls.Add(this.UrlCounttitle);
			this.Controls.Add(this.SaveFileCounttitle);
			this.Controls.Add(this.NoFileSaveCounttitle);
			this.Controls.Add(this._UrlCount);
			this.Controls.Add(this._SaveFileCount);
			this.Controls.Add(this._NoFileSaveCount);
			this.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.Name = "Panel";
			this.Size = new System.Drawing.Size(512, 285);
			this.ResumeLayout(false);

		}
		#endregion

		void OnClearHistory(object sender, EventArgs e)
		{

			String message = "保存データの取得情報を削除します\r\n";
			message += "削除するとファイルを重複して収集する場合があります\r\n";
			message += "よろしいですか？";

			DialogResult result = MessageBox.Show(TopLevelControl, message, "削除確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

			// Cancel leaves the store untouched.
			if (result != DialogResult.OK)
				return;

			manager.Store.ClearHistory();
			manager.Store.SaveData(manager.ItemsSnapshot);
			manager.Store.SaveData(false);

			// Recomputes all columns, including history, from the cleared store.
			UpdateData();

		}

		void OnInitializationUrlList(object sender, EventArgs e)
		{

			String message = "サイトのＵＲＬ情報を初期化します\r\n";
			message += "よろしいですか？";

			DialogResult result = MessageBox.Show(TopLevelControl, message, "削除確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

			if (result != DialogResult.OK)
				return;

			// After a confirmed reset, the list is saved and the counts are redrawn.
			manager.InitializationUrlList();
			manager.Store.SaveData(false);

			UpdateData();

		}

		/// <summary>
		/// 今回(URL一覧)・履歴(それ以前の取得)・全体の件数と容量を表示します。
		/// </summary>
		public void UpdateData()
		{
			// A single snapshot keeps every current-column count consistent with the URL count.
			UrlEntry2[] items = manager.ItemsSnapshot;
			// Keys of the entries in the current list. The history loop skips them, so no entry is
			// counted twice.
			System.Collections.Generic.HashSet<string> current = new System.Collections.Generic.HashSet<string>();
			int saved = 0, notSaved = 0, errors = 0, savedH = 0, notSavedH = 0;
			long size = 0, sizeH = 0;
			foreach (UrlEntry2 item in items)
			{
				current.Add(item.Entry.Source.Key);
				// An entry is counted as an error independently of whether it also counts as saved
				// or not saved.
				if ((item.State & (UrlEntry2.StateFlags.Failed | UrlEntry2.StateFlags.Error)) != 0)
					errors++;
				// Saved means a local file exists. Not saved means there is no file but the entry
				// is finished. Unfinished entries without a file are counted in neither.
				if (item.LocalFile != null)
				{
					saved++;
					size += item.Entry.Length;
				}
				else if (item.IsFinished)
					notSaved++;
			}
			// History covers only stored entries absent from the current list. Among those without
			// a saved file, only Secondary entries count as not saved.
			foreach (QueueEntry entry in manager.Store.Snapshot)
			{
				if (current.Contains(entry.Source.Key))
					continue;
				if (entry.SavedFile != null)
				{
					savedH++;
					sizeH += entry.Length;
				}
				else if (entry.Kind == QueueEntry.EntryKind.Secondary)
					notSavedH++;
			}
			_UrlCount.Text = items.Length.ToString();
			_SaveFileCount.Text = saved.ToString();
			_NoFileSaveCount.Text = notSaved.ToString();
			_ErrorCount.Text = errors.ToString();
			// Integer division truncates and "#,0" groups thousands. For example, 1536 bytes shows
			// as 1KB, and 1234567 KB shows as 1,234,567KB.
			_SaveFileSize.Text = (size / 1024).ToString("#,0") + "KB";
			_SaveFileCountH.Text = savedH.ToString();
			_NoFileSaveCountH.Text = notSavedH.ToString();
			_SaveFileSizeH.Text = (sizeH / 1024).ToString("#,0") + "KB";
			_SaveFileCountT.Text = (saved + savedH).ToString();
			_NoFileSaveCountT.Text = (notSaved + notSavedH).ToString();
			_SaveFileSizeT.Text = ((size + sizeH) / 1024).ToString("#,0") + "KB";
			// Integer percentage of entries with a saved file: 1 saved out of 3 shows 33%. An
			// empty list shows 0% instead of dividing by zero.
			_DataFileRate.Text = items.Length == 0 ? "0%" : (saved * 100 / items.Length).ToString() + "%";
			MakeDate.Text = manager.FilterSettings.Data.MakeDate.ToString();
		}

	}
}

// ========== ========== ========== ========== ==========
