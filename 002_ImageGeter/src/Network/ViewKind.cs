namespace Network
{
    enum ViewKind
    {
        ViewList = 0, ViewDetails, ViewTiles, None, Gzip, Deflate
    }
}
