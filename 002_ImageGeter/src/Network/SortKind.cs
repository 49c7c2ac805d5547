namespace Network
{
    enum SortKind
    {
        SortNone = 0,
        SortAscending,
        SortDescending,
        Not,
        Alive,
        Close,
    }
}
