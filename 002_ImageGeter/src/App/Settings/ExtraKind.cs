namespace App.Settings
{
    enum ExtraKind
    {
        ExtraOff = 0, ExtraOn,
    }
}
