// ========== ========== ========== ========== ==========

using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MenuIcons
{
	/// <summary>
	/// グループごとに区切り線を入れて項目を並べるツールバー
	/// </summary>
	class GroupedToolStrip : ToolStrip
	{
		/// <summary>
		/// Stays null until Groups is assigned; the setter turns null into an empty array.
		/// </summary>
		ToolStripGroup[] groups;

		public event EventHandler ItemsClearing;

		protected virtual void OnItemsClearing(EventArgs e)
		{
			if (ItemsClearing != null)
				ItemsClearing(this, e);
		}

		public event EventHandler ItemsRebuilt;

		protected virtual void OnItemsRebuilt(EventArgs e)
		{
			if (ItemsRebuilt != null)
				ItemsRebuilt(this, e);
		}

		public ToolStripGroup[] Groups
		{
			get { return groups; }
			set
			{
				// Every assignment rebuilds the items, even when the same array is assigned again.
				groups = value;
				if (value == null)
					groups = new ToolStripGroup[0];
				RebuildItems();
			}
		}

		void RebuildItems()
		{
			Items.Clear();
			// Raised after the clear and before any group items are added. Items that a subclass
			// adds here end up ahead of all groups.
			OnItemsClearing(EventArgs.Empty);

			// Matches text ending in an access-key suffix of one word character, such as
			// "Save(&S)". The captured text is then "Save".
			Regex shortcut = new Regex("^(?<text>.+)\\(&[\\w]\\)$");
			bool first = true;

			foreach (ToolStripGroup group in groups)
			{
				IMenuBuilder content = group.Content;
				// A group with no content is skipped and adds no separator.
				if (content == null)
					continue;

				// Separators go only between groups that have content. For three groups with
				// content, two separators are added.
				if (!first)
					Items.Add(new ToolStripSeparator());
				Items.AddRange(content.ToolStripItems);
				first = false;

				//ボタンはアクセスキー表記を外して表示する
				foreach (ToolStripItem item in content.ToolStripItems)
				{
					// Only buttons lose the suffix; other item types keep their text and tooltip.
					if (item is ToolStripButton)
					{
						Match match = shortcut.Match(item.Text);
						if (match.Success)
						{
							item.ToolTipText = match.Groups["text"].Value;
							item.Text = match.Groups["text"].Value;
						}
					}
				}
			}

			// Raised once, after every group has been added.
			OnItemsRebuilt(EventArgs.Empty);
		}
	}
}

// ========== ========== ========== ========== ==========
