namespace ListItems
{
    enum CommandId
    {
        Label = 1,
        Title,
        ContentLength,
        Size,
        StatusCode,
        Length,
        Depth,
        CompletedCount,
        MediaType,
        Score,
        Command11,
        LinkSource,
    }
}
