namespace Network
{
    enum StatusKind
    {
        StatusOk = 0,
        StatusBusy,
        StatusFailed,
        StatusClosed,
    }
    enum LevelKind
    {
        LevelLow = 0,
        LevelHigh,
        Normal,
    }
}
