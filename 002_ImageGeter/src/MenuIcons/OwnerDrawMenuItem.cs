using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace MenuIcons
{
    ///アイコンを描く機能をつけした MenuItem
    public class OwnerDrawMenuItem : MenuItem
    {
        private static readonly Size ImageSize = new Size(16, 16);
        private static readonly int LeftMargin = 2 + ImageSize.Width + 4;
        private static readonly int AdditionalWidth =
            ImageSize.Width + 2 + 4 + 20;

        private ImageList imageList;
        private int imgIndex;
        private int imgCheckedIndex;
        private Color TextColor;

        /// <summary>
        /// 描くアイコンの番号。
        /// -1だとアイコンを描かない。
        /// </summary>
        [Category("アイコン")]
        [DefaultValue(0)]
        public int IconIndex
        {
            get { return imgIndex; }
            set { imgIndex = value; }
        }
        /// <summary>
        /// 描くアイコンの番号（チェックされてる時）。
        /// -1だとアイコンを描かない。
        /// </summary>
        [Category("アイコン")]
        [DefaultValue(-1)]
        public int CheckedIconIndex
        {
            get { return imgCheckedIndex; }
            set { imgCheckedIndex = value; }
        }
        /// <summary>
        /// 描くアイコンが入ったImageList。
        /// </summary>
        [Category("アイコン")]
        public ImageList IconImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        public OwnerDrawMenuItem(string text)
            : base(text)
        {
            this.OwnerDraw = true;
            imgCheckedIndex = -1;
        }

        /// <summary>
        /// アイコンを描く機能をつけした MenuItem のインスタンスを初期化
        /// </summary>
        public OwnerDrawMenuItem()
        {
            this.OwnerDraw = true;
            imgCheckedIndex = -1;
        }
        
        /// <summary>
        /// メニュー項目が要求する高さ、幅をMenuItemに知らせるメソッド
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            var text = Text;
            if (ShowShortcut && Shortcut != Shortcut.None)
            {
                text += new KeysConverter().ConvertToString((Keys)Shortcut);
            }
            var sf = new StringFormat()
            {
                HotkeyPrefix = HotkeyPrefix.Show,
            };
            e.ItemWidth = (int)e.Graphics.MeasureString(
                text, SystemInformation.MenuFont, int.MaxValue, sf).Width + AdditionalWidth;
            sf.Dispose();
            e.ItemHeight = Math.Max(
                SystemInformation.MenuFont.Height, ImageSize.Height) + 2;
        }

        /// <summary>
        /// MenuItemを描画する
        /// </summary>
        /// <param name="e">MenuItemの基本的な描画メソッドで使われる数値</param>
        void DrawMenuItemBackground(DrawItemEventArgs e)
        {

            if (IsHotLighted(e.State))
            {
                DrawRaisedBorder(e.Graphics, e.Bounds, false);
            }
            else if (IsSelected(e.State) && Parent is MainMenu)
            {
                DrawRaisedBorder(e.Graphics, e.Bounds, true);
            }
            else
            {
                Brush brush = SystemBrushes.Menu;
                if (IsSelected(e.State))
                {
                    brush = SystemBrushes.Highlight;
                }

                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
        
        /// <summary>
        /// メニュー項目の描画メソッド
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            this.DrawMenuItemBackground(e);

            if (IsDisabled(e.State))
            {
                TextColor = SystemColors.ControlDark;
            }
            else if (IsSelected(e.State) && !(Parent is MainMenu))
            {
                TextColor = SystemColors.HighlightText;
            }
            else
            {
                TextColor = SystemColors.MenuText;
            }
            var imgPoint = new Point();
            imgPoint.X = e.Bounds.Left + 2;
            imgPoint.Y = e.Bounds.Top + (e.Bounds.Height - ImageSize.Height
                ) / 2;

            DrawImage(e, imgPoint);

            var sf = new StringFormat()
            {
                HotkeyPrefix = HotkeyPrefix.Show
            };
            var textPoint = new PointF();
            textPoint.X = e.Bounds.Left + LeftMargin;
            textPoint.Y = e.Bounds.Top
                + (e.Bounds.Height - (int)e.Font.Height) / 2;

            var textBrush = new SolidBrush(TextColor);
            DrawText(e, Text, textBrush, textPoint, sf);

            if (ShowShortcut && Shortcut != Shortcut.None)
            {
                var s = new KeysConverter().ConvertToString((Keys)Shortcut);
                var width = (int)e.Graphics.MeasureString(s, e.Font, int.MaxValue, sf).Width;
                var shortcutPoint = new PointF();
                shortcutPoint.X = e.Bounds.Right - width - 20;
                shortcutPoint.Y = textPoint.Y;
                DrawText(e, s, textBrush, shortcutPoint, sf);
            }
            textBrush.Dispose();
            sf.Dispose();
        }

        /// <summary>
        /// 文字列を描くメソッドを呼び出す
        /// </summary>
        void DrawText(DrawItemEventArgs e, string text, Brush brush,
            PointF location, StringFormat sf)
        {
            Font f;
            if (IsDefault(e.State))
            {
                f = new Font(e.Font, FontStyle.Bold);
            }
            else
            {
                f = e.Font;
            }
            if (IsDisabled(e.State) && !IsSelected(e.State)) 
            {
                e.Graphics.DrawString(text, f, SystemBrushes.ControlLightLight, location.X + 1f, location.Y + 1f, sf);
            }
            e.Graphics.DrawString(text, f, brush, location, sf);
            if (f != e.Font)
            {
                f.Dispose();
            }
            
        }

        /// <summary>
        /// アイコンを描く
        /// </summary>
        void DrawImage(DrawItemEventArgs e, Point point)
        {
            using (var image = GetImageToDraw(e.State))
            {
                if (image != null)
                {
                    e.Graphics.DrawImage(image, new Rectangle(point, image.Size));
                }
            }
        }

        /// <summary>
        /// 描く画像を決め、取得するメソッドを呼び出す
        /// </summary>
        Image GetImageToDraw(DrawItemState state)
        {
            Image image;
            if (imageList == null || imgIndex < 0 || imageList.Images.Count <= imgIndex)
            {
                image = GetIconCheckImage(state);
            }
            else
            {
                image = imageList.Images[imgIndex];
            }
            if (IsChecked(state))
            {
                Image plain = image;
                if (imageList == null || imgCheckedIndex < 0 || imageList.Images.Count <= imgCheckedIndex)
                {
                    image = GetRadioCheckImage(image);
                }
                else
                {
                    image = imageList.Images[imgCheckedIndex];
                }
                plain.Dispose();
            }
            if (IsDisabled(state))
            {
                Image enabled = image;
                image = GetReversedImage(image);
                if (enabled != null) enabled.Dispose();
            }
            return image;
        }

        /// <summary>
        /// 描く画像を作成するメソッドを呼び出す
        /// </summary>
        Image GetRadioCheckImage(Image image)
        {
            var bitmapSize = new Size(ImageSize.Width, ImageSize.Height);
            var bitmap = new Bitmap(bitmapSize.Width, bitmapSize.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(image, 0, 0);
                DrawRaisedBorder(g, new Rectangle(0, 0,
                    bitmapSize.Width - 1, bitmapSize.Height - 1), true);
            }
            return bitmap;
        }

        /// <summary>
        /// 逆さの凹状態のボタン作る
        /// </summary>
        /// <param name="g">Graphicsオブジェクト</param>
        /// <param name="rc">作る箇所の四角</param>
        /// <param name="isBackDown">n状態か</param>
        void DrawRaisedBorder(Graphics g, Rectangle rc, bool isBackDown)
        {
            var points = new Point[3];
            if (isBackDown)
            {
                points[0] = new Point(rc.Left, rc.Bottom - 1);
                points[1] = new Point(rc.Left, rc.Top);
                points[2] = new Point(rc.Right - 1, rc.Top);
                g.DrawLines(SystemPens.ControlDark, points);
                points[1] = new Point(rc.Right - 1, rc.Bottom - 1);
                g.DrawLines(SystemPens.ControlLightLight, points);
            }
            else
            {
                points[0] = new Point(rc.Left, rc.Bottom - 1);
                points[1] = new Point(rc.Left, rc.Top);
                points[2] = new Point(rc.Right - 1, rc.Top);
                g.DrawLines(SystemPens.ControlLightLight, points);
                points[1] = new Point(rc.Right - 1, rc.Bottom - 1);
                g.DrawLines(SystemPens.ControlDark, points);
            }
        }

        /// <summary>
        /// アイコンの濃淡を逆にする
        /// </summary>
        Image GetReversedImage(Image image)
        {
            if (image == null) return null;

            var bitmap = new Bitmap(image.Width + 1, image.Height + 1);
            var copyImage = new Bitmap(image);

            for (int y = 0; y < copyImage.Height; y++)
            {
                for (int x = 0; x < copyImage.Width; x++)
                {
                    var color = copyImage.GetPixel(x, y);
                    if (color.A == 255)
                    {
                        if (copyImage.GetPixel(x, y).GetBrightness() < 1f)
                        {
                            bitmap.SetPixel(x, y, SystemColors.ControlDark);
                            bitmap.SetPixel(x + 1, y + 1, SystemColors.ControlLightLight);
                        }
                    }
                }
            }
            copyImage.Dispose();
            return bitmap;
        }

        /// <summary>
        /// チェックしてる時のアイコンの背景を描く
        /// </summary>
        Image GetIconCheckImage(DrawItemState state)
        {
            if (IsChecked(state) == false)
                return null;

            var iconImage = new Bitmap(ImageSize.Width, ImageSize.Height);
            var imageSize = new Size(ImageSize.Width, ImageSize.Height);
            var captureImage = new Bitmap(imageSize.Width, imageSize.Height);
            var rc = new Rectangle(Point.Empty, ImageSize);
            MenuGlyph glyph;
            if (RadioCheck)
            {
                glyph = MenuGlyph.Bullet;
            }
            else
            {
                glyph = MenuGlyph.Checkmark;
            }

            using (Graphics capture = Graphics.FromImage(captureImage))
            {
                ControlPaint.DrawMenuGlyph(capture, rc, glyph);
            }

            using (Graphics g = Graphics.FromImage(iconImage))
            {
                if (IsDisabled(state))
                {
                    using (ImageAttributes light = CreateImageAttributesColor(SystemColors.ControlLightLight))
                    {
                        g.DrawImage(captureImage, new Rectangle(1, 1,
                            captureImage.Width, captureImage.Height), 0, 0,
                            captureImage.Width, captureImage.Height, GraphicsUnit.Pixel, light);
                    }
                }
                using (ImageAttributes text = CreateImageAttributesColor(TextColor))
                {
                    g.DrawImage(captureImage, new Rectangle(Point.Empty,
                        captureImage.Size), 0, 0, captureImage.Width, captureImage.Height,
                        GraphicsUnit.Pixel, text);
                }
            }
            captureImage.Dispose();
            return iconImage;
        }

        /// <summary>
        /// ニューマテックチェック付くイメージ属性
        /// </summary>
        ImageAttributes CreateImageAttributesColor(Color color)
        {
            var maps = new ColorMap[2] { new ColorMap(), new ColorMap() };

            maps[0].OldColor = Color.Black;
            maps[0].NewColor = color;
            maps[1].OldColor = Color.White;
            maps[1].NewColor = Color.Transparent;

            var imageAttrs = new ImageAttributes();
            imageAttrs.SetRemapTable(maps);
            return imageAttrs;
        }


        bool IsDisabled(DrawItemState state)
        {
            return (state & DrawItemState.Disabled) != 0;
        }

        bool IsChecked(DrawItemState state)
        {
            return (state & DrawItemState.Checked) != 0;
        }

        bool IsDefault(DrawItemState state)
        {
            return (state & DrawItemState.Default) != 0;
        }

        bool IsSelected(DrawItemState state)
        {
            return (state & DrawItemState.Selected) != 0;
        }

        bool IsHotLighted(DrawItemState state)
        {
            return (state & DrawItemState.HotLight) != 0;
        }
        
        public override MenuItem MergeMenu()
        {
            OwnerDrawMenuItem o = (OwnerDrawMenuItem)base.MergeMenu();
            o.IconImageList = this.IconImageList;
            o.IconIndex = this.IconIndex;
            o.CheckedIconIndex = this.CheckedIconIndex;

            if (this.MenuItems.Count != 0)
            {
                for (int i = 0; i < this.MenuItems.Count; i++)
                {
                    o.MenuItems.RemoveAt(0);
                }
            }
            return o;
        }
    }
}
