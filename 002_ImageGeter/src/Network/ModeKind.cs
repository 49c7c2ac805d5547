namespace Network
{
    enum ModeKind
    {
        ModeNone = 0,
        ModeRead,
        ModeWrite,
        Succeeded,
        Failed,
    }
}
