namespace Model
{
    public enum ImageFormat
    {
        FormatPng = 0, FormatJpeg, FormatGif
    }
    public enum PriorityKind
    {
        PriorityLow = 0, PriorityNormal, PriorityHigh
    }
    public enum ExportKind
    {
        ExportText = 0, ExportCsv, ExportXml
    }
    public enum FilterKind
    {
        Exact = 0, Contains, Word, Regex
    }
    public enum LayoutKind
    {
        LayoutLeft = 0, LayoutCenter, LayoutRight
    }
    public enum OrientationKind
    {
        Horizontal = 0, Vertical
    }
    public enum ScanMode
    {
        ScanQuick = 0, ScanFull, ScanCustom
    }
}
