/// <summary>
/// Small enums: OperationMode goes with money updates, TeachType picks the tutorial flag
/// TeachController clears, and AudioType names become clip paths under Audio/.
/// </summary>
public enum OperationMode
{
    Add,
    Subtract
}

public enum AdCallbackType
{
    None,
    FreeCreate,
    DoubleMoney,
    QuintupleMoney,
    SpeedUp
}

public enum TeachType
{
    Store,
    Ad
}

// 音效名即 Resources/Audio 下的文件名
public enum AudioType
{
    Box,
    Click,
    Change1,
    Change2,
    Put
}
