namespace App.Settings
{
    enum ExtraKind
    {
        AutoSelect = 0, OnlyLeaf,
    }
}
