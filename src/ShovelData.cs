/// <summary>
/// One shovel row from the Data asset. ShovelContainer stores only Level and finds the row again at
/// index Level − 1.
/// </summary>
public class ShovelData
{
    public int Level;
    public string ChineseName;
    public string EnglishName;
    public Number Price;
    // 每秒产出
    public Number Output;
}
