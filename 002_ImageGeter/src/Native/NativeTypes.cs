using System;
using System.Drawing;

namespace Native
{
    public enum WindowFlags
    {
        Notify = 78,
        User = 0x400,
    }
    public enum ExtendedFlags
    {
        ReflectBase = 0x2000,
        ReflectedNotify = ReflectBase | 0x4E
    }
    public struct HeaderInfo
    {
        public Header2 Kind;
        public int Width;
        public int Height;
        public int Flags;
        public int Stride;
        public int Format;
        public Point2 Origin;
        public int Reserved;
    }
    public struct BitmapInfo
    {
        public Header2 Header;
        public RecordKind DrawStage;
        public nint Offset;
        public Rect16 Size;
        public uint ItemSpec;
        public uint Flags2;
        public nint Reserved2;
    }
    public struct DrawState
    {
        public BitmapInfo CustomDraw;
        public int Left;
        public int Top;
        public int Order;
        public SignatureKind Mode;
        public int Columns;
        public int Rows;
        public int Spacing;
        public int Padding;
        public int Margin;
        public Rect16 Area;
        public uint Color;
    }
    public struct Rect16
    {
        public int X1;
        public int Y1;
        public int X2;
        public int Y2;
    }
    public enum ErrorCode
    {
        ErrorNone = 0,
        CustomDraw = -12,
    }
    public struct Point2
    {
        public int X;
        public int Y;
    }
    public enum SignatureKind
    {
        SignatureA = 0x480422,
        SignatureB = 0x16F1C8,
    }
    public struct Header2
    {
        public nint Handle;
        public int Flags3;
        public ErrorCode Code;
    }
    public enum RecordKind
    {
        PrePaint = 0x00000001,
        PostPaint = 0x00000002,
        PreErase = 0x00000003,
        PostErase = 0x00000004,
        Item = 0x00010000,
        ItemPrePaint = 0x00010001,
        ItemPostPaint = 0x00010002,
        ItemPreErase = 0x00010003,
        ItemPostErase = 0x00010004,
        SubItem = 0x00020000,
    }
    public enum StyleKind
    {
        DoDefault = 0x0,
        NotifyPostPaint = 0x0010,
        NotifyItemDraw = 0x0020,
        NotifySubItemDraw = 0x0020,
        NotifyPostErase = 0x0040,
    }
}
