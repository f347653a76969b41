/// <summary>
/// Gives the next price of a shovel level from the level's purchase count: with Price 50 and
/// BuyTimes[2] = 2 for level 3, it returns 50 × 3 = 150.
/// </summary>
public static class DataCalculator
{
    // 每买一次，该等级铲子的价格就加一倍原价
    public static Number GetMoney(ShovelData data)
    {
        return data.Price * (GamePlayerDataModel.Instance.BuyTimes[data.Level - 1] + 1);
    }
}
