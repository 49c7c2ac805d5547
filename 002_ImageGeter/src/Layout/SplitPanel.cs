/*
 * A panel that docks a Sidebar to one edge, places a Splitter next to it and lets Content fill the
 * rest. Two flags control what shows: expanded (Content shown, Sidebar at its own size) and
 * sidebarVisible. Their setters never let both parts be hidden. ArrangeControls rebuilds the child
 * list whenever either control or the dock edge changes, and ApplyLayout applies the flags and the
 * sidebar size, including after every resize. Splitter moves update the stored size, and the
 * ILayoutItem members save and restore three values under keys made from the control's Name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Layout
{
    /// <summary>
    /// コントロールを切り替えて表示するパネル
    /// </summary>
    partial class SplitPanel : Panel, Binding.ControlBinder.ILayoutItem
    {
        /// <summary>
        /// 表示状態を変更したときに発生する
        /// </summary>
        public event EventHandler LayoutChanged;

        /// <summary>
        /// LayoutChangedイベントを呼び出す
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnLayoutChanged(EventArgs e)
        {
            if (LayoutChanged != null)
            {
                LayoutChanged(this, e);
            }
        }

        /// <summary>
        /// 表示するコントロール
        /// </summary>
        public Control Content
        {
            get { return content; }
            set
            {
                // The DockChanged handler moves from the old content to the new one, so only the
                // current content is forced back to Fill.
                if (content == value) return;
                if (content != null)
                {
                    content.DockChanged -= OnContentDockChanged;
                }
                content = value;
                if (content != null)
                {
                    content.DockChanged += OnContentDockChanged;
                }
                ArrangeControls();
            }
        }
        
        /// <summary>
        /// コントロールの表示・非表示を切り替えます
        /// </summary>
        [DefaultValue(true), Browsable(false)]
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value) return;
                // Collapsing while the sidebar is hidden would hide both parts, so the sidebar is
                // made visible first; collapsed, it fills the whole panel.
                if (!value && !sidebarVisible)
                {
                    sidebarVisible = true;
                }
                expanded = value;
                ApplyLayout();
                OnLayoutChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// コントロールを表示したときのパネルのサイズ
        /// </summary>
        [DefaultValue(100)]
        public int SplitDistance
        {
            get { return splitDistance; }
            set 
            {
                // The stored value is kept as given; ApplyLayout may show a smaller size when the
                // panel cannot fit it.
                splitDistance = value;
                ApplyLayout();
            }
        }

        /// <summary>
        /// Splitterの幅
        /// </summary>
        [DefaultValue(6)]
        public int SplitterThickness
        {
            get { return splitterThickness; }
            set
            {
                // Values below 1 are ignored and the current thickness stays.
                if (value < 1) return;
                splitterThickness = value;
                splitter.Size = new Size(splitterThickness, splitterThickness);
            }
        }

        /// <summary>
        /// Dock可能な最小サイズを取得・設定します。
        /// </summary>
        [DefaultValue(25)]
        public int SplitterMinSize
        {
            get { return splitter.MinSize; }
            set { splitter.MinSize = value; }
        }
         
        /// <summary>
        /// 表示するコントロール
        /// </summary>
        private Control content;

        /// <summary>
        /// 今はみえているコントロール
        /// </summary>
        private Control dockedControl;

        /// <summary>
        /// ダブルクリックするとDockする
        /// </summary>
        private Splitter splitter;

        /// <summary>
        /// Dockする位置
        /// </summary>
        private DockStyle dockStyle = DockStyle.Top;

        /// <summary>
        /// 表示する状態
        /// </summary>
        private bool sidebarVisible = true;

        /// <summary>
        /// 表示しているかどうか
        /// </summary>
        private bool expanded = true;

        /// <summary>
        /// 表示するときのサイズ
        /// </summary>
        private int splitDistance = 100;

        /// <summary>
        /// Splitterの幅
        /// </summary>
        private int splitterThickness = 6;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplitPanel()
        {
            splitter = new Splitter();
            splitter.MinSize = 25;
            splitter.SplitterMoved += OnSplitterMoved;
        }

        /// <summary>
        /// コントロールを入れ替えてPanelに配置しなおします
        /// </summary>
        public void ArrangeControls()
        {
            Controls.Clear();

            // Children are removed first, so a missing sidebar or content, or the same control in
            // both roles, leaves the panel empty.
            if (dockedControl == null || content == null || dockedControl == content) return;

            SuspendLayout();
            dockedControl.Dock = dockStyle;
            splitter.Dock = dockStyle;
            splitter.Size = new Size(splitterThickness, splitterThickness);
            content.Dock = DockStyle.Fill;
            // Everything starts hidden, and ApplyLayout then shows what the flags allow.
            dockedControl.Visible = false;
            splitter.Visible = false;
            content.Visible = false;
            Controls.AddRange(new Control[] { content, splitter, dockedControl });
            // Docking runs from the highest child index down, so the sidebar takes the edge first,
            // the splitter lies against it and content at index 0 fills the rest.
            Controls.SetChildIndex(dockedControl, Controls.GetChildIndex(splitter) + 1);
            Controls.SetChildIndex(content, Controls.GetChildIndex(splitter) - 1);
            ApplyLayout();
            ResumeLayout();
        }

        /// <summary>
        /// Dockする位置が変わった事が通知されたとき呼び出されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContentDockChanged(object sender, EventArgs e)
        {
            // Any Dock a caller sets on the content is put back to Fill.
            content.Dock = DockStyle.Fill;
        }
    }
}

namespace Layout
{
    partial class SplitPanel
    {
        /// <summary>
        /// 端に寄せて表示するコントロール
        /// </summary>
        public Control Sidebar
        {
            get { return dockedControl; }
            set
            {
                if (dockedControl == value) return;
                dockedControl = value;
                ArrangeControls();
            }
        }

        /// <summary>
        /// Sidebarを寄せる位置
        /// </summary>
        [DefaultValue(DockStyle.Top)]
        public DockStyle SidebarDock
        {
            get { return dockStyle; }
            set
            {
                dockStyle = value;
                // The edge change rebuilds the children so that the sidebar and splitter are
                // docked anew.
                ArrangeControls();
            }
        }

        /// <summary>
        /// Sidebarの表示・非表示を切り替えます（両方は隠さない）
        /// </summary>
        [DefaultValue(true), Browsable(false)]
        public bool SidebarVisible
        {
            get { return sidebarVisible; }
            set
            {
                if (sidebarVisible == value) return;
                sidebarVisible = value;
                // Hiding the sidebar while collapsed would hide both parts, so the field is set
                // directly to expanded, without a second LayoutChanged.
                if (!value) expanded = true;
                ApplyLayout();
                OnLayoutChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Contentに残す最小サイズ
        /// </summary>
        [DefaultValue(25)]
        public int PanelMinSize
        {
            get { return splitter.MinExtra; }
            set { splitter.MinExtra = value; }
        }

        private bool IsVertical
        {
            get { return dockStyle == DockStyle.Left || dockStyle == DockStyle.Right; }
        }

        /// <summary>
        /// 表示状態とサイズをコントロールに反映します
        /// </summary>
        private void ApplyLayout()
        {
            if (dockedControl == null || content == null || !Controls.Contains(content)) return;
            SuspendLayout();
            dockedControl.Dock = expanded ? dockStyle : DockStyle.Fill;
            if (expanded)
            {
                // room is the space left for the sidebar after the splitter and the content
                // minimum. Example: height 200, thickness 6 and minimum 25 give room 169; a
                // distance of 100 stays 100, while 300 becomes 169. A room of 10 gives
                // SplitterMinSize 25, and a room of 0 or less uses the stored distance.
                int room = (IsVertical ? ClientSize.Width : ClientSize.Height) - splitterThickness - PanelMinSize;
                int size = 0 < room && room < splitDistance ? Math.Max(room, SplitterMinSize) : splitDistance;
                if (IsVertical) dockedControl.Width = size;
                else dockedControl.Height = size;
            }
            // Results: expanded shows all three controls; collapsed shows only the sidebar filling
            // the panel; a hidden sidebar shows only the content.
            dockedControl.Visible = sidebarVisible;
            splitter.Visible = sidebarVisible && expanded;
            content.Visible = expanded;
            ResumeLayout();
        }

        /// <summary>
        /// Splitterを動かしたときSidebarのサイズを覚える
        /// </summary>
        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            // The size is read back from the sidebar after the move, so the stored distance is
            // what Splitter actually allowed.
            splitDistance = IsVertical ? dockedControl.Width : dockedControl.Height;
            OnLayoutChanged(EventArgs.Empty);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // splitDistance itself is not changed here, so growing the panel again brings back the
            // stored size.
            ApplyLayout();
        }

        void Binding.ControlBinder.ILayoutItem.ReadSettings(Binding.SettingsBinder binder)
        {
            // SplitDistance is restored first so that the later setters lay out at that size.
            // Because each setter keeps one part visible, reading Expanded false and
            // SidebarVisible false ends up expanded with the sidebar hidden.
            SplitDistance = binder.readData(Name + "_SplitDistance", splitDistance);
            Expanded = binder.readData(Name + "_Expanded", expanded);
            SidebarVisible = binder.readData(Name + "_SidebarVisible", sidebarVisible);
        }

        void Binding.ControlBinder.ILayoutItem.WriteSettings(Binding.SettingsBinder binder)
        {
            // The same three Name-prefixed keys that ReadSettings reads.
            binder.writeData(Name + "_SplitDistance", splitDistance);
            binder.writeData(Name + "_Expanded", expanded);
            binder.writeData(Name + "_SidebarVisible", sidebarVisible);
        }
    }
}
