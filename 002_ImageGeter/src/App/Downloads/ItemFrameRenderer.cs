using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Downloads {
    /// <summary>
    /// サムネイルの枠と文字欄の背景を描きます。
    /// </summary>
    class ItemFrameRenderer {
        private readonly Rectangle frameRect;
        private readonly Rectangle textRect;

        public ItemFrameRenderer(Rectangle frameRect, Rectangle textRect) {
            this.frameRect = frameRect;
            this.textRect = textRect;
        }

        public void Draw(Graphics g, Boolean hasImage, Boolean selected, Boolean hovered, Brush background) {
            g.FillRectangle(hasImage ? background : SystemBrushes.Control, frameRect);
            g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Control, textRect);
            g.DrawRectangle(selected ? SystemPens.Highlight : SystemPens.ControlDark, frameRect);
            if (hovered) {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Union(frameRect, textRect));
            }
        }
    }
}
