/*
 * A panel that draws one downloaded entry as a tile: a scaled image or file-type icon, a size line
 * below it, an optional status message, and a mark when the entry is selected. Layout sizes, font,
 * formats, brushes and the frame renderer are static and shared by every tile. The static
 * constructor computes them from the ThumbnailSize setting, and LoadResources recomputes them.
 * LoadThumbnail can run off the UI thread. It decodes the file under SharedLocks.SharedLock, sends
 * tooltip changes and the final Refresh through Invoke, and only then marks the tile loaded. The
 * entry's events and the Selected and Hovered setters make the tile repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using App.Settings2;
using Core;
using Icons2;
using Models;
using Tabs2;
namespace App.Downloads {
    /// <summary>
    /// Implements IItemView through SearchText, which returns the entry label, and OpenSelected,
    /// which opens the local file.
    /// </summary>
    class ThumbnailPanel : Panel, IItemView {
        #region 定数
        /// <summary>
        /// TextHeight is the height of the size line below the frame. ImageMargin is the inset of
        /// the image from the tile's top-left corner.
        /// </summary>
        private const Int32 TextHeight = 16;
        private const Int32 ImageMargin = 5;
        #endregion
        #region 変数

        private static Int32 imageSize;
        
        public static Int32 ItemWidth
        {
            get { return itemWidth; }
        }

        private static Int32 itemWidth;

        public static Int32 ItemHeight
        {
            get { return itemHeight; }
        }

        private static Int32 itemHeight;
        private static Int32 frameWidth;
        private static Int32 frameHeight;

        private static IconMap iconMap;
        private static Font textFont;
        private static StringFormat textFormat;
        private static Rectangle textRect;
        private String sizeText;

        private static Rectangle frameRect;
        private static StringFormat messageFormat;
        private static ItemFrameRenderer frameRenderer;

        Image thumbnail;
        private static Brush normalBrush;
        private static Brush alternateBrush;

        String message;

        Boolean loaded = false;
        public Boolean IsLoaded
        {
            get { return loaded; }
        }

        private readonly UrlEntry2 item;
        public UrlEntry2 Item
        {
            get { return item; }
        }

        public Boolean IsVisible
        {
            get
            {
                // True when any part of the tile overlaps the parent's vertical range, from 0 to
                // the parent's height. Horizontal position is ignored.
                if (0 < this.Bottom && this.Top < this.Parent.Height)
                {
                    return true;
                }
                return false;
            }
        }

        private ToolTip toolTip;

        private Boolean selected;
        public Boolean Selected
        {
            get { return selected; }
            set
            {
                // Repaints only when the value actually changes. Hovered below follows the same
                // rule.
                if (selected != value)
                {
                    selected = value;
                    this.Invalidate();
                }
            }
        }

        private Boolean hovered;
        public Boolean Hovered
        {
            get { return hovered; }
            set
            {
                if (hovered != value)
                {
                    hovered = value;
                    this.Invalidate();
                }
            }
        }

        private Int32 scrollPosition;
        public Int32 ScrollPosition
        {
            get { return scrollPosition; }
            set { scrollPosition = value; }
        }
        #endregion
        #region 静的処理
        static ThumbnailPanel()
        {
            imageSize = Core.AppContext.Settings.ThumbnailSize;

            // Example with ThumbnailSize 100: each tile is 110 by 126, the square frame is 110 by
            // 110, and the 16-pixel text strip starts at y = 110.
            itemWidth = imageSize + 10;
            itemHeight = imageSize + 10 + TextHeight;

            frameWidth = itemWidth;
            frameHeight = frameWidth;

            LoadResources();
        }

        /// <summary>
        /// Public so the shared metrics can be rebuilt from the current size setting. Tiles already
        /// created keep the Size set in their constructor. Each call also creates a new Font,
        /// StringFormats, IconMap and renderer.
        /// </summary>
        public static void LoadResources()
        {
            imageSize = Core.AppContext.Settings.ThumbnailSize;

            itemWidth = imageSize + 10;
            itemHeight = imageSize + 10 + TextHeight;

            frameWidth = itemWidth;
            frameHeight = frameWidth;

            // テキストを描画するときのフォント
            textFont = new Font("ＭＳ Ｐゴシック", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(128)));

            // テキストを描画する時の書式
            textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Center;
            textFormat.LineAlignment = StringAlignment.Center;

            messageFormat = new StringFormat();
            messageFormat.Alignment = StringAlignment.Center;
            // Messages are centered horizontally and aligned to the bottom of their rectangle,
            // while the size text is centered both ways.
            messageFormat.LineAlignment = StringAlignment.Far;

            // サイズと画像のセッティング
            textRect = new Rectangle(0, frameHeight, itemWidth, TextHeight);
            frameRect = new Rectangle(0, 0, frameWidth - 1, frameHeight - 1);
            iconMap = new IconMap();
            frameRenderer = new ItemFrameRenderer(frameRect, textRect);

            normalBrush = SystemBrushes.Info;
            alternateBrush = SystemBrushes.GradientActiveCaption;
        }
        #endregion

        #region コンストラクタ
        public ThumbnailPanel(UrlEntry2 entry, FileContextMenu menu, ToolTip tip)
        {
            this.item = entry;
            // Subscribes the tile to its entry's events. The handlers either repaint the tile or
            // switch it to the deleted look.
            this.item.Cancelled += new EventHandler(this.OnItemCancelled);
            this.item.Changed += new EventHandler(this.OnItemChanged);

            // Each tile gets its own ContextMenuStrip, which is handed to the shared
            // FileContextMenu through AttachToContextMenu.
            this.ContextMenuStrip = new ContextMenuStrip();
            menu.AttachToContextMenu(this.ContextMenuStrip);

            this.TabStop = true;
            this.toolTip = tip;
            this.toolTip.SetToolTip(this, "URL: " + entry.Label);

            this.Size = new Size(itemWidth, itemHeight);

            loaded = false;

            selected = false;
            // With DoubleBuffer, UserPaint and AllPaintingInWmPaint, every layer is drawn in
            // OnPaint into an off-screen buffer.
            this.SetStyle(
                ControlStyles.DoubleBuffer |
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint, true
            );
        }

        #endregion

        #region 画像を削除
        public void ReleaseThumbnail()
        {
            // Disposing and clearing the field makes OnPaint skip the image layer and tell the
            // frame renderer that no image exists.
            if (thumbnail != null)
            {
                thumbnail.Dispose();
                thumbnail = null;
            }
        }
        #endregion
        #region ファイルを開く
        public void OpenItemFile()
        {
            if (File.Exists(item.LocalFile.FullName))
            {
                // A null message means the image loaded normally, so the file goes to
                // OpenInAlternateBrowser. A tile showing a message, such as the fallback icon or a
                // deleted entry, uses OpenUrl instead.
                if (message == null)
                {
                    ProcessLauncher.OpenInAlternateBrowser(item.LocalFile.FullName);
                }
                else
                {
                    ProcessLauncher.OpenUrl(item.LocalFile.FullName);
                }
            }
        }
        #endregion

        #region 別スレッドで画像読みこみ処理
        public void LoadThumbnail()
        {
            // A deleted entry gets no image plus a message, and a missing file gets only a
            // message. In every other case the image is decoded.
            if (item.State == UrlEntry2.StateFlags.Deleted)
            {
                thumbnail = null;

                this.SetToolTipText("URL : " + item.Label + "\r\n");

                message = "File Deleted !";
            }
            else if (File.Exists(item.LocalFile.FullName))
            {
                try
                {
                    String toolTipText;

                    // Decoding is serialized with any other code that locks
                    // SharedLocks.SharedLock.
                    lock (SharedLocks.SharedLock)
                    {
                        using (Bitmap bmp = new Bitmap(item.LocalFile.FullName))
                        {
                            var callback = new Image.GetThumbnailImageAbort(this.CanCancelThumbnail);
                            // Scales the longer side to imageSize and the other side in
                            // proportion, truncating. With imageSize 100, a 600 by 800 image
                            // becomes 75 by 100, and 800 by 600 becomes 100 by 75. A square image
                            // takes the else branch and becomes 100 by 100.
                            if (bmp.Width < bmp.Height) {
                               thumbnail = bmp.GetThumbnailImage((Int32)((Single)bmp.Width / 
                                   (Single)bmp.Height * imageSize), imageSize, callback, IntPtr.Zero);
                            } else {
                               thumbnail = bmp.GetThumbnailImage(imageSize, (Int32)((Single)bmp.Height / 
                                   (Single)bmp.Width * imageSize), callback, IntPtr.Zero);
                            }
                            
                            sizeText = bmp.Width.ToString() + " × " + bmp.Height.ToString();

                            // The original pixel size is also stored on the entry's Info.
                            item.Info.ImageSize = bmp.Size;
                            //toolTipに書き出すテキスト
                            toolTipText = "";
                            toolTipText += "URL : " + item.Label + "\r\n";
                            toolTipText += "Size : " + sizeText + "\r\n";
                            toolTipText += "FileSize : " + item.LocalFile.Length.ToString("#,##0") + "byte";
                        }
                    }
                    // The tooltip is set only after the lock is released.
                    this.SetToolTipText(toolTipText);
                }
                catch (Exception) { this.LoadIconFallback(); };
            }
            else
            {
                message = "File Not Found";
            }

            try
            {
                // Refresh runs on the UI thread through Invoke. If the window handle is gone,
                // Invoke throws InvalidOperationException, which is caught, and loaded stays
                // false.
                this.Invoke(new MethodInvoker(this.Refresh));
                loaded = true;
            }
            catch (InvalidOperationException)
            {
                //呼びだし中に閉じた
            }
        }

        /// <summary>
        /// Used when decoding throws. It shows the icon for the file's extension without its dot,
        /// the size in whole kilobytes, and the entry's ErrorText as the message. Integer division
        /// truncates the size, so a 1536-byte file shows 1KB.
        /// </summary>
        private void LoadIconFallback()
        {
            thumbnail = iconMap[item.LocalFile.Extension.TrimStart('.')].ToBitmap();
            sizeText = (item.LocalFile.Length / 1024L).ToString() + "KB";
            message = item.ErrorText;
            //ToolTip
            String toolTipText = "URL : " + item.Label + "\r\n";
            toolTipText += "FileSize: " + item.LocalFile.Length.ToString("#,##0") + "byte";
            this.SetToolTipText(toolTipText);
        }

        private void SetToolTipText(String text)
        {
            // Because LoadThumbnail can run off the UI thread, the update is then sent to the
            // control's thread with Invoke through the TooltipUpdater delegate.
            if (this.InvokeRequired)
            {
                TooltipUpdater updater = new TooltipUpdater(this.ApplyToolTip);
                this.Invoke(updater, this, text);
            }
            else
            {
                toolTip.SetToolTip(this, text);
            }
        }

        private void ApplyToolTip(Control control, String caption)
        {
            toolTip.SetToolTip(control, caption);
        }

        private delegate void TooltipUpdater(Control control, String caption);
        #endregion

        #region IItemView
        public String SearchText
        {
            get { return item.Label; }
        }

        public void OpenSelected()
        {
            this.OpenItemFile();
        }
        #endregion

        #region GDI+から中断のコールバック実装
        /// <summary>
        /// GetThumbnailImage requires an abort callback, and returning false means it never aborts.
        /// </summary>
        public Boolean CanCancelThumbnail()
        {
            return false;
        }
        #endregion

        #region 画像を描く
        private void DrawThumbnail(Graphics g)
        {
            Point point = new Point(ImageMargin, ImageMargin);

            // Centers the image on its short side inside the imageSize square. A 100 by 75
            // thumbnail is drawn at y = 5 + (100 - 75) / 2 = 17. Portraits shift x instead, and
            // squares shift x by 0.
            if (thumbnail.Height < thumbnail.Width) {
                point.Y += (imageSize - thumbnail.Height) / 2;
            } else {
                point.X += (imageSize - thumbnail.Width) / 2;
            }

            g.DrawImage(thumbnail, new Rectangle(point, thumbnail.Size));
        }
        #endregion

        #region テキストを描く
        private void DrawSizeText(Graphics g)
        {
            // Selected tiles draw the size line in the system highlight text color, and other
            // tiles in the control text color.
            if (selected) {
                g.DrawString(sizeText, textFont, SystemBrushes.HighlightText, textRect, textFormat);
            } else {
                g.DrawString(sizeText, textFont, SystemBrushes.ControlText, textRect, textFormat);
            }
        }
        #endregion

        #region (エラー時)メッセージを描く
        private void DrawMessage(Graphics g)
        {
            // The message area is the frame rectangle inset by 2 pixels on each side.
            Rectangle rect = frameRect;
            rect.X += 2;
            rect.Y += 2; 
            rect.Width -= 4;
            rect.Height -= 4;
            g.DrawString(message, textFont, SystemBrushes.ControlText, rect, messageFormat);
        }
        #endregion

        #region 選択マークを描く
        private void DrawSelectedMark(Graphics g)
        {
           Image icon = IconCatalog.GetImage(IconCatalog.MenuIcon.AllSelect);

            g.DrawImage(icon, 0, 0);
        }
        #endregion

        #region 本体の各部品組みたて
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Child entries use the Info brush, and every other kind uses the gradient caption
            // brush. The renderer is also told whether an image exists and gets the panel's
            // selected and hovered states.
            if (item.Kind == UrlEntry2.RootKind.Child)
            {
                frameRenderer.Draw(e.Graphics, (thumbnail == null) ? false : true, selected, hovered, normalBrush);
            }
            else
            {
                frameRenderer.Draw(e.Graphics, (thumbnail == null) ? false : true, selected, hovered, alternateBrush);
            }

            // Layers are drawn in the order frame, image, size text, message, mark, so each later
            // layer paints over the earlier ones.
            if (thumbnail != null)
            { 
                this.DrawThumbnail(e.Graphics);
            }
            this.DrawSizeText(e.Graphics);
            if (message != null)
            {
                this.DrawMessage(e.Graphics);
            }

            // The mark follows the entry's own Selected flag. That flag is separate from this
            // panel's selected field, which colors the frame and text.
            if (item.Selected)
            {
                this.DrawSelectedMark(e.Graphics);
            }
        }
        #endregion

        #region イベント

        private void OnItemCancelled(Object sender, EventArgs e)
        {
            // Gives the tile the same look LoadThumbnail gives a deleted entry: no image, a
            // URL-only tooltip and the File Deleted message.
            this.ReleaseThumbnail();
            toolTip.SetToolTip(this, "URL : " + item.Label + "\r\n");
            message = "File Deleted !";
            this.Invalidate();
        }

        private void OnItemChanged(Object sender, EventArgs e)
        {
            this.Invalidate();
        }
        #endregion



    }
}
