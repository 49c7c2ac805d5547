/*
 * Shows one UrlEntry2 as a row in a WinForms ListView and keeps the row in step with the entry.
 * The constructor subscribes to the entry's Changed event, and Dispose removes that handler.
 * BuildSubItems fills every column once from the shared static columns array. After that, a change
 * event either sets a pending flag, when the row is hidden or not yet built, or goes to
 * RefreshChanged. RefreshChanged updates the icon and only the columns that the entry's current
 * activity affects, marshalling to the ListView's thread with Invoke. FlushRefresh later clears
 * the hidden state and rewrites pending changes through RefreshText.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Diagnostics;
using Models;

namespace ListItems
{
    partial class UrlListItem : ListViewItem, IDisposable 
    {
        /// <summary>
        /// Matches SetText's signature, so SetText can be passed to Control.Invoke with a column
        /// index and its text.
        /// </summary>
        private delegate void KeyedMessageHandler(int KeyIndex, string Msg);

        /// <summary>
        /// The entry's Changed event holds a reference to this item until Dispose removes the
        /// handler.
        /// </summary>
        public UrlListItem(Models.UrlEntry2 entry)
        {
            urlEntry = entry;
            urlEntry.Changed += new System.EventHandler(ApplyUpdate);

            // Starts unbuilt, so a Changed event arriving before BuildSubItems only marks a
            // refresh as pending.
            subItemsBuilt = false;
        }



        /// <summary>
        /// Becomes true once BuildSubItems has created the column sub-items, which SetText and
        /// RefreshText index into.
        /// </summary>
        bool subItemsBuilt;
        /// <summary>
        /// Set by UpdateState; while it is true, change events are recorded rather than drawn.
        /// </summary>
        bool hidden;
        /// <summary>
        /// Records that at least one change event was held back while the row was hidden or
        /// unbuilt.
        /// </summary>
        bool refreshPending;

        /// <summary>
        /// 隠し表示情報を戻す
        /// </summary>
        public void FlushRefresh()
        {
            // Clearing hidden first means later events go straight to RefreshChanged. If the
            // sub-items were never built, the pending flag is still cleared, and a later
            // BuildSubItems reads the entry's current values anyway.
            hidden = false;

            if (refreshPending == true)
            {
                if (subItemsBuilt == true)
                {
                    RefreshText();
                }

                refreshPending = false;
            }
        }

        /// <summary>
        /// 参照先のステータスを表示する
        /// </summary>
        public void RefreshText()
        {
            // Rewrites only the columns whose values change during a fetch. Label, Title, Length,
            // Depth and LinkSource columns hit the default case and keep the text BuildSubItems
            // gave them. This runs on the calling thread, without Invoke.
            UpdateImage();

            for (int i = 0; i < columns.Length; i++)
            {
                string Msg = string.Empty;
                ListViewItem.ListViewSubItem sItem;

                switch (columns[i])
                {
                    case CommandId.ContentLength:
                        //コンテンツ長
                        if (urlEntry.Headers != null)
                        {
                            Msg = urlEntry.Headers.ContentLength.ToString();
                        }
                        break;
                    case CommandId.Size:
                        //サイズ
                        if (urlEntry.Size != 0)
                        {
                            // A size of zero leaves the column blank rather than showing 0.
                            Msg = urlEntry.Size.ToString();
                        }
                        break;
                    case CommandId.StatusCode:
                        //応答
                        if (urlEntry.Headers != null)
                        {
                            Msg = urlEntry.Headers.StatusCode.ToString();
                        }
                        break;
                    case CommandId.CompletedCount:
                        //対象数
                        Msg = urlEntry.CompletedCount.ToString();

                        break;

                    case CommandId.MediaType:
                        //ステータス
                        if (urlEntry.Headers != null)
                        {
                            Msg = urlEntry.Headers.MediaType + "/" + urlEntry.Headers.MediaSubType;
                        }
                        break;
                    case CommandId.Score:
                        //スコア
                        Msg = urlEntry.Score.ToString("0.00");
                        break;


                    default:
                        continue;
                }


                //追加情報を作る
                if (i == 0)
                {
                    // Column 0 is the item's own Text; the check skips the assignment when the
                    // value is unchanged.
                    if (this.Text != Msg)
                    {
                        this.Text = Msg;
                    }
                }
                else
                {
                    if (this.SubItems[i].Text != Msg)
                    {
                        // The sub-item at position i is replaced with a new object holding the new
                        // text, whereas SetText edits the existing one.
                        sItem = new ListViewItem.ListViewSubItem();
                        sItem.Text = Msg;

                        this.SubItems[i] = sItem;
                    }
                }
            }

        }


        /// <summary>
        /// Shared by every UrlListItem: position i in this array is column i, so with this default
        /// Size is column 1 and Score is column 5.
        /// </summary>
        private static CommandId[] columns = 
            { 
                CommandId.ContentLength,
                CommandId.Size,
                CommandId.StatusCode,
                CommandId.CompletedCount,
                CommandId.MediaType,
                CommandId.Score,
            };

        private readonly Models.UrlEntry2 urlEntry;

        /// <summary>表示する項目</summary>
        public Models.UrlEntry2 Entry
        {
            get { return urlEntry; }
        }

        /// <summary>列ごとに表示する値</summary>
        public static CommandId[] ColumnCommands
        {
            // Changes the layout for all items at once. Items already built keep their sub-items,
            // because BuildSubItems returns early for them, while RefreshText and ApplyUpdate use
            // the new positions.
            set { columns = value; }
        }

        /// <summary>
        /// 一覧の更新中は表示の更新を溜める
        /// </summary>
        public void UpdateState()
        {
            // Sets hidden before building, so any Changed event from here until FlushRefresh only
            // sets refreshPending.
            hidden = true;
            BuildSubItems();
        }

        /// <summary>
        /// Runs on whichever thread raises Changed. In the deferred cases it only records the
        /// change, and FlushRefresh applies it later.
        /// </summary>
        private void ApplyUpdate(object sender, EventArgs e)
        {
            if (hidden == true || subItemsBuilt == false)
            {
                refreshPending = true;
                return;
            }
            RefreshChanged();
        }

        private void ApplyUpdate(CommandId command, string Msg)
        {
            // Finds the column that shows this command, and a command not in columns is ignored.
            // With the default columns, CommandId.Score gives index 5.
            int KeyIndex = Array.IndexOf(columns, command);
            if (KeyIndex < 0)
            {
                return;
            }
            // Invoke blocks until SetText has run on the ListView's thread. An item not yet in a
            // ListView is updated directly on the caller's thread.
            if (this.ListView != null && this.ListView.InvokeRequired == true)
            {
                ListView.Invoke(new KeyedMessageHandler(SetText), KeyIndex, Msg);
            }
            else
            {
                SetText(KeyIndex, Msg);
            }
        }

        private void SetText(int KeyIndex, string Msg)
        {
            if (KeyIndex == 0)
            {
                this.Text = Msg;
            }
            else
            {
                this.SubItems[KeyIndex].Text = Msg;
            }
        }


        /// <summary>
        /// Builds all columns once; later calls do nothing.
        /// </summary>
        public void BuildSubItems()
        {
            if (this.subItemsBuilt == true)
            {
                return;
            }

            // Existing sub-items are dropped so the new ones are placed in columns order.
            this.SubItems.Clear();


            UpdateImage();


            // 残りの項目を新規作成して一度に追加する
            ListViewItem.ListViewSubItem[] sArray = new ListViewItem.ListViewSubItem[columns.Length - 1];
            for (int i = 0; i < columns.Length; i++)
            {
                ListViewItem.ListViewSubItem sItem = null;

                // A fresh sub-item has empty text, so a command without a case below leaves its
                // column blank.
                sItem = new ListViewItem.ListViewSubItem();

                switch (columns[i])
                {
                    case CommandId.Label:
                        sItem.Text = urlEntry.Label;
                        break;
                    case CommandId.Title:
                        sItem.Text = urlEntry.Title;
                        break;
                    case CommandId.ContentLength:
                        //コンテンツ長
                        if (urlEntry.Headers != null)
                        {
                            sItem.Text = urlEntry.Headers.ContentLength.ToString();
                        }
                        else
                        {
                            sItem.Text = string.Empty;
                        }

                        break;

                    case CommandId.Size:
                        //データ Size
                        if (urlEntry.Size != 0)
                        {
                            sItem.Text = urlEntry.Size.ToString();
                        }
                        else
                        {
                            sItem.Text = string.Empty;
                        }
                        break;
                    case CommandId.StatusCode:
                        //応答
                        if (urlEntry.Headers != null)
                        {
                            sItem.Text = urlEntry.Headers.StatusCode.ToString();
                        }
                        else
                        {
                            sItem.Text = string.Empty;
                        }
                        break;
                    case CommandId.Length:
                        sItem.Text = urlEntry.Length.ToString();
                        break;
                    case CommandId.Depth:
                        sItem.Text = urlEntry.Depth.ToString();
                        break;

                    case CommandId.CompletedCount:
                        //対象数
                        sItem.Text = urlEntry.CompletedCount.ToString();
                        break;

                    case CommandId.MediaType:
                        //ステータス
                        if (urlEntry.Headers != null)
                        {
                            sItem.Text = urlEntry.Headers.MediaType + "/" + urlEntry.Headers.MediaSubType;
                        }
                        else
                        {
                            sItem.Text = string.Empty;
                        }
                        break;
                    case CommandId.Score:
                        //スコア
                        sItem.Text = urlEntry.Score.ToString("0.00");
                        break;
                    case CommandId.LinkSource:
                        // Shows the label of the entry this one was linked from; an entry without
                        // a parent gets an empty cell.
                        if (urlEntry.Parent != null)
                        {
                            sItem.Text = urlEntry.Parent.Label;
                        }
                        else
                        {
                            sItem.Text = string.Empty;
                        }
                        break;
                }

                //追加情報を作る
                if (i == 0)
                {
                    this.Text = sItem.Text;
                }
                else
                {
                    sArray[i - 1] = sItem;
                }
            }

            // Added in one call after Text has filled column 0, so sArray[0] becomes column 1.
            this.SubItems.AddRange(sArray);

            // Set last, so change events that arrive during the build are still recorded as
            // pending.
            subItemsBuilt = true;
        }

        /// <summary>
        /// 画像情報の更新
        /// </summary>
        private void UpdateImage()
        {
            // Starts at 0 (Idle), which is kept for any status other than Busy, Failed or Ready
            // and for an unlisted fetch mode. For example, a Ready, unpaused entry in Fixed mode
            // whose State equals Limited exactly gets Limited (5), and any other State gets
            // Running (4).
            Icons2.IconCatalog.ItemImage image = 0;
            switch (urlEntry.Status)
            {
                case UrlEntry2.ConnectStatus.Busy:
                    image = Icons2.IconCatalog.ItemImage.Connecting;
                    break;
                case UrlEntry2.ConnectStatus.Failed:
                    image = Icons2.IconCatalog.ItemImage.Failed;
                    break;
                case UrlEntry2.ConnectStatus.Ready:
                    // Pause takes priority over the fetch mode.
                    if (urlEntry.IsPaused == true)
                    {
                        image = Icons2.IconCatalog.ItemImage.Paused;
                        break;
                    }

                    switch (urlEntry.Mode)
                    {
                        case UrlEntry2.FetchMode.Manual:
                            image = Icons2.IconCatalog.ItemImage.Queued;
                            break;
                        case UrlEntry2.FetchMode.Fixed:
                            if (urlEntry.State == UrlEntry2.StateFlags.Limited)
                            {
                                image = Icons2.IconCatalog.ItemImage.Limited;
                            }
                            else
                            {
                                image = Icons2.IconCatalog.ItemImage.Running;
                            }
                            break;
                        case UrlEntry2.FetchMode.Auto:
                            image = Icons2.IconCatalog.ItemImage.Idle;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Assigns only on change, so repeated calls with the same status leave ImageIndex
            // untouched.
            if (this.ImageIndex != (int)image)
            {
                this.ImageIndex = (int)image;
            }
        }

        private void RefreshChanged()
        {
            // UpdateImage is marshalled here on its own, because it does not pass through
            // ApplyUpdate's Invoke.
            if (this.ListView != null && this.ListView.InvokeRequired == true)
            {
                ListView.Invoke(new System.Windows.Forms.MethodInvoker(UpdateImage));
            }
            else
            {
                UpdateImage();
            }

            // A paused entry refreshes only its count and score, then skips the activity-based
            // columns.
            if (urlEntry.IsPaused == true)
            {
                //サイズ
                ApplyUpdate(CommandId.CompletedCount, urlEntry.CompletedCount.ToString());
                ApplyUpdate(CommandId.Score, urlEntry.Score.ToString("0.00"));
                return;
            }

            // Loading updates the three header columns once headers exist, while Saving and
            // Waiting update Size. Other activities change only the icon.
            switch (urlEntry.Activity)
            {
                case UrlEntry2.ActivityState.Loading:
                    if (urlEntry.Headers == null)
                        break;
                    ApplyUpdate(CommandId.ContentLength, urlEntry.Headers.ContentLength.ToString());
                    ApplyUpdate(CommandId.StatusCode, urlEntry.Headers.StatusCode.ToString());
                    ApplyUpdate(CommandId.MediaType, urlEntry.Headers.MediaType + "/" + urlEntry.Headers.MediaSubType);
                    break;

                case UrlEntry2.ActivityState.Saving:
                    //サイズ
                    ApplyUpdate(CommandId.Size, urlEntry.Size.ToString());
                    break;

                case UrlEntry2.ActivityState.Waiting:
                    //サイズ
                    ApplyUpdate(CommandId.Size, urlEntry.Size.ToString());
                    break;

                default:
                    break;

            }
        }


        #region IDisposable メンバ

        public void Dispose()
        {
            // A new delegate for the same method and target compares equal to the one added in the
            // constructor, so this removes that subscription and the entry stops referring to this
            // item.
            this.urlEntry.Changed -= new EventHandler(this.ApplyUpdate);
        }

        #endregion
    }

}
