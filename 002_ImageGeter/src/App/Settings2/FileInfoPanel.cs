using System;
using System.Windows.Forms;
using MenuIcons;

namespace App.Settings2
{
    /// <summary>
    /// 選択したアイテムの情報を載せ、クリックでクリップボードにコピーするメニューです。
    /// </summary>
    class FileInfoPanel : ButtonMenuItem
    {
        private ToolStripMenuItem m_textItem;

        public FileInfoPanel()
            : base("情報のコピー(&P)")
        {
            this.m_textItem = new ToolStripMenuItem();
            this.m_textItem.Click += delegate { Clipboard.SetText(this.m_textItem.Text); };
            this.DropDownItems.Add(this.m_textItem);
        }

        /// <summary>
        /// 載せる文字列を設定します。
        /// </summary>
        public void SetSearchText(string text)
        {
            this.m_textItem.Text = text;
            this.m_textItem.Enabled = !string.IsNullOrEmpty(text);
        }
    }
}
