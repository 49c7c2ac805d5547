using System;
using System.ComponentModel;
using System.Windows.Forms;
using Icons2;
using MenuIcons;

namespace App.Settings2
{
	/// <summary>
	/// 画面の各部の表示状態
	/// </summary>
	struct LayoutState
	{
		public bool SiteListVisible;
		public bool UrlListVisible;
		public bool ThumbnailsVisible;
		public bool PreviewVisible;
	}

	/// <summary>
	/// サイト一覧・URL一覧・サムネイル・プレビューの表示を切り替えるメニュー
	/// </summary>
	class LayoutMenuItem : ToolStripMenuItem, IMenuBuilder
	{
		IconMenuItem siteListItem;
		IconMenuItem urlListItem;
		IconMenuItem thumbnailsItem;
		IconMenuItem previewItem;
		LayoutState state;

		public delegate void LayoutStateHandler(object sender, LayoutStateEventArgs e);

		///<summary>表示の切り替えを求められた(受け手は実際の状態を State に書き戻す)</summary>
		public event LayoutStateHandler StateChanged;

		public class LayoutStateEventArgs : EventArgs
		{
			public LayoutState State;

			public LayoutStateEventArgs(LayoutState state)
			{
				State = state;
			}
		}

		public LayoutMenuItem()
		{
			siteListItem = NewItem("サイト一覧(&S)", IconCatalog.MenuIcon.SiteWindow);
			urlListItem = NewItem("URL一覧(&U)", IconCatalog.MenuIcon.UrlWindow);
			thumbnailsItem = NewItem("サムネイル(&T)", IconCatalog.MenuIcon.ThumbnailWindow);
			previewItem = NewItem("プレビュー(&P)", IconCatalog.MenuIcon.PreviewWindow);
			DropDownItems.AddRange(new ToolStripItem[] { siteListItem, urlListItem, thumbnailsItem, previewItem });
		}

		IconMenuItem NewItem(string text, IconCatalog.MenuIcon icon)
		{
			IconMenuItem item = new IconMenuItem(text, icon);
			item.Click += Item_Click;
			return item;
		}

		///<summary>表示状態(設定してもイベントは起きない)</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LayoutState State
		{
			get { return state; }
			set
			{
				state = value;
				siteListItem.IsChecked = value.SiteListVisible;
				urlListItem.IsChecked = value.UrlListVisible;
				thumbnailsItem.IsChecked = value.ThumbnailsVisible;
				previewItem.IsChecked = value.PreviewVisible;
			}
		}

		public ToolStripItem[] ToolStripItems
		{
			get { return new ToolStripItem[] { siteListItem.ToolItem, urlListItem.ToolItem, thumbnailsItem.ToolItem, previewItem.ToolItem }; }
		}

		void Item_Click(object sender, EventArgs e)
		{
			LayoutState next = state;
			if (sender == siteListItem) next.SiteListVisible = !next.SiteListVisible;
			if (sender == urlListItem) next.UrlListVisible = !next.UrlListVisible;
			if (sender == thumbnailsItem) next.ThumbnailsVisible = !next.ThumbnailsVisible;
			if (sender == previewItem) next.PreviewVisible = !next.PreviewVisible;
			LayoutStateEventArgs args = new LayoutStateEventArgs(next);
			if (StateChanged != null)
				StateChanged(this, args);
			State = args.State;
		}
	}
}
