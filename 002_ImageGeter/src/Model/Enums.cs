namespace Model
{
    public enum ImageFormat
    {
        None = 0, Open, List
    }
    public enum PriorityKind
    {
        Root = 0, Normal, NonRoot
    }
    public enum ExportKind
    {
        Text = 0, ExportCsv, ExportXml
    }
    public enum FilterKind
    {
        Exact = 0, Contains, Word, Regex
    }
    public enum LayoutKind
    {
        SaveFolderFile = 0, SaveFolderUrlFolderFile, LiteralDelivery
    }
    public enum OrientationKind
    {
        UseWebTitle = 0, UsePageTitle
    }
    public enum ScanMode
    {
        NoSave = 0, AddSequential, Overwrite
    }
}
