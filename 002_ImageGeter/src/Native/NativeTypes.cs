using System;
using System.Drawing;

namespace Native
{
    public enum WindowFlags
    {
        FlagAlpha = 78,
        FlagLayered = 0x400,
    }
    public enum ExtendedFlags
    {
        FlagNoActivate = 0x2000,
        FlagToolWindow = FlagNoActivate | 0x4E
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
        public RecordKind Palette;
        public nint Offset;
        public Rect16 Size;
        public uint Count;
        public uint Flags2;
        public nint Reserved2;
    }
    public struct DrawState
    {
        public BitmapInfo Bounds;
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
        ErrorMinor = -12,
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
        RecordOne = 0x00000001,
        RecordTwo = 0x00000002,
        RecordThree = 0x00000003,
        RecordFour = 0x00000004,
        RecordA = 0x00010000,
        RecordB = 0x00010001,
        RecordC = 0x00010002,
        RecordD = 0x00010003,
        RecordE = 0x00010004,
        RecordF = 0x00020000,
    }
    public enum StyleKind
    {
        StyleNone = 0x0,
        StyleBorder = 0x0010,
        StyleFill = 0x0020,
        StyleFill2 = 0x0020,
        StyleShadow = 0x0040,
    }
}
