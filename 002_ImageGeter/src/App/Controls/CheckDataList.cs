/*
 * A user control that lists CheckDataItem objects in a CheckedListBox, with up and down buttons
 * for reordering. It keeps each item's Checked value and the list's check mark in step in both
 * directions. A click in the list reaches the item through itemList_ItemCheck. A change made in
 * code to an item's Checked reaches the list through the CheckItemSync handler attached in
 * AddItem. ReorderItems and GetOrder let callers save and restore the order by item Key. Items
 * flagged IsIndeterminate are re-added and held in the Indeterminate state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace App.Controls {
    partial class CheckDataList : UserControl {
        private System.ComponentModel.Container components;

        private Label _titleLabel;
        protected CheckedListBox itemList;
        private Button _upButton;
        private Button _downButton;

        public String Title {
            get {
                return _titleLabel.Text;
            }
            set {
                _titleLabel.Text = value;  
            }
        }

        public CheckDataList() {
            InitializeComponent();
        }
        /// <summary>
        /// Each added item gets its own CheckItemSync tied to this list. This class never removes
        /// that handler from the item's CheckedChanged.
        /// </summary>
        public void AddItem(CheckDataItem item) {
            CheckItemSync sync = new CheckItemSync();
            sync.Item = item;
            sync.Owner = this;

            if (sync.Item.IsIndeterminate) {
                itemList.Items.Add(sync.Item, CheckState.Indeterminate);
            } else {
                itemList.Items.Add(sync.Item, sync.Item.Checked);
            }

            sync.Item.CheckedChanged += new System.EventHandler(sync.SyncCheckState);
        }

        public void AddItems(params CheckDataItem[] items) {
            foreach (CheckDataItem item in items) {
                AddItem(item);
            }
        }

        /// <summary>
        /// 順番の調整
        /// </summary>
        public void ReorderItems(String[] keys) {
            // Works on a snapshot so the list can be cleared and refilled. For each key, the first
            // remaining item with that Key is added and then dropped from the snapshot. Unknown
            // keys are ignored, and items no key names are appended in their old order. Example:
            // items keyed 1, 2, 3 with keys {"3","1"} end up as 3, 1, 2.
            List<CheckDataItem> tmpColl = new List<CheckDataItem>();

            foreach (CheckDataItem item in itemList.Items) {
                tmpColl.Add(item);
            }
            itemList.Items.Clear();

            foreach (String key in keys) {
                foreach (CheckDataItem item in tmpColl) {
                    if (item.Key == key) {
                        if (item.IsIndeterminate) {
                            itemList.Items.Add(item, CheckState.Indeterminate);
                        } else {
                            itemList.Items.Add(item, item.Checked);
                        }
                        // The removal from tmpColl inside its foreach is followed at once by
                        // break, so that enumeration is never resumed after the change.
                        tmpColl.Remove(item);
                        break;
                    }
                }
            }

            foreach (CheckDataItem item in tmpColl) {
                if (item.IsIndeterminate) {
                    itemList.Items.Add(item, CheckState.Indeterminate);
                } else {
                    itemList.Items.Add(item, item.Checked);
                }
            }
        }
        public String[] GetOrder() {
            List<String> tmpColl = new List<String>();
            foreach (CheckDataItem item in itemList.Items) {
                tmpColl.Add(item.Key);
            }
            return tmpColl.ToArray();
        }
        public String[] GetCheckedKeys() {
            List<String> tmpColl = new List<String>();
            // CheckedItems also contains items in the Indeterminate state, so their keys are
            // returned as well.
            foreach (CheckDataItem item in itemList.CheckedItems) {
                tmpColl.Add(item.Key);
            }
            return tmpColl.ToArray();
        }

        /// <summary>
        /// チェック状態の変更
        /// </summary>
        private void itemList_ItemCheck(Object sender, ItemCheckEventArgs e) {
            CheckDataItem tmpItem = (CheckDataItem)itemList.Items[e.Index];
            // Indeterminate items refuse any new state. Their Checked therefore becomes false,
            // because NewValue is then not Checked.
            if (tmpItem.IsIndeterminate) {
                e.NewValue = CheckState.Indeterminate;
            }
            tmpItem.Checked = e.NewValue == CheckState.Checked;
        }

        /// <summary>
        /// 上にあげる
        /// </summary>
        private void _upButton_Click(Object sender, EventArgs e) {
            Int32 idx = itemList.SelectedIndex;
            // Nothing happens when no item is selected or the selected item is already first.
            if (idx == -1 || idx == 0) return;
            CheckDataItem tmpItem = (CheckDataItem)itemList.Items[idx];
            // An item re-inserted this way comes back unchecked. Its state is therefore restored
            // from the item afterwards, and the selection follows it.
            itemList.Items.RemoveAt(idx);
            itemList.Items.Insert(idx - 1, tmpItem);

            if (tmpItem.IsIndeterminate) {
                itemList.SetItemCheckState(idx - 1, CheckState.Indeterminate);
            } else {
                itemList.SetItemChecked(idx - 1, tmpItem.Checked);
            }
            itemList.SelectedIndex = idx - 1;
        }

        /// <summary>
        /// 下にさげる
        /// </summary>
        private void _downButton_Click(Object sender, EventArgs e) {
            Int32 idx = itemList.SelectedIndex;
            // Nothing happens when no item is selected or the selected item is already last.
            if (idx == -1 || itemList.Items.Count - 1 == idx) return;
            CheckDataItem tmpItem = (CheckDataItem)itemList.Items[idx];
            itemList.Items.RemoveAt(idx);
            itemList.Items.Insert(idx + 1, tmpItem);

            if (tmpItem.IsIndeterminate) {
                itemList.SetItemCheckState(idx + 1, CheckState.Indeterminate);
            } else {
                itemList.SetItemChecked(idx + 1, tmpItem.Checked);
            }
            itemList.SelectedIndex = idx + 1;
        }

        private void InitializeComponent() {
            itemList = new CheckedListBox();
            _titleLabel = new Label();
            _upButton = new Button();
            _downButton = new Button();
            SuspendLayout();

            itemList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
            itemList.Location = new Point(21, 30);
            itemList.Name = "_CheckList";
            itemList.Size = new Size(423, 94);
            itemList.TabIndex = 10;
            itemList.ItemCheck += new ItemCheckEventHandler(itemList_ItemCheck);

            _titleLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            _titleLabel.Location = new Point(0, 0);
            _titleLabel.Name = "_ControlLabel";
            _titleLabel.Size = new Size(472, 24);
            _titleLabel.TabIndex = 14;
            _titleLabel.TextAlign = ContentAlignment.BottomLeft;

            _upButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            _upButton.FlatStyle = FlatStyle.System;
            _upButton.Location = new Point(444, 30);
            _upButton.Name = "_DataUp";
            _upButton.Size = new Size(28, 24);
            _upButton.TabIndex = 15;
            _upButton.Text = "↑";
            _upButton.Click += new EventHandler(_upButton_Click);

            _downButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            _downButton.FlatStyle = FlatStyle.System;
            _downButton.Location = new Point(444, 60);
            _downButton.Name = "_DataDown";
            _downButton.Size = new Size(28, 24);
            _downButton.TabIndex = 16;
            _downButton.Text = "↓";
            _downButton.Click += new EventHandler(_downButton_Click);

            Controls.Add(_downButton);
            Controls.Add(_upButton);
            Controls.Add(itemList);
            Controls.Add(_titleLabel);
            Name = "CheckDataList";
            Size = new Size(472, 132);
            ResumeLayout(false);
        }
        protected override void Dispose(Boolean disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public partial class CheckDataItem {
            private EventHandler checkedChanged;
            public readonly String Key;
            public readonly String Label;
            public readonly Boolean IsIndeterminate;
            private Boolean isChecked;

            public CheckDataItem(String key, String label, Boolean check) : this(key, label, check, false) {
            }

            public CheckDataItem(String key, String label, Boolean check, Boolean indeterminate) {
                Key = key;
                Label = label;
                // Checked is set before IsIndeterminate and before any handler can be attached, so
                // construction raises no CheckedChanged.
                Checked = check;
                IsIndeterminate = indeterminate;
            }

            /// <summary>
            /// A CheckedListBox displays an item through ToString, so Label is the text the user
            /// sees.
            /// </summary>
            public override String ToString() {
                return Label;
            }

            public Boolean Checked {
                get {
                    return isChecked;
                }
                set {
                    // Assigning the current value does nothing and raises no event.
                    if (isChecked == value) return;
                    isChecked = value;
                    if (checkedChanged != null) checkedChanged(this, EventArgs.Empty);
                }
            }

            public event EventHandler CheckedChanged {
                add { checkedChanged += value; }
                remove { checkedChanged -= value; }
            }
        }

        /// <summary>
        /// Links one item to its owning list, so the item's CheckedChanged can find and update the
        /// matching list entry.
        /// </summary>
        private sealed class CheckItemSync {
            public CheckDataList Owner;
            public CheckDataItem Item;

            public void SyncCheckState(Object sender, EventArgs e) {
                // Searches by reference on every call because the item's index changes on reorder.
                // After a move, the item is found at its new position.
                for (Int32 i = 0; i < Owner.itemList.Items.Count; i++) {
                    if (Object.ReferenceEquals(Owner.itemList.Items[i], Item)) {
                        Owner.itemList.SetItemChecked(i, Item.Checked);
                    }
                }
            }
        }
    }
}
