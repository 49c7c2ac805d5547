namespace ListItems
{
    enum CommandId
    {
        Command1 = 1,
        Command2,
        Command3,
        Command4,
        Command5,
        Command6,
        Command7,
        Command8,
        Command9,
        Command10,
        Command11,
        Command12,
    }
}
