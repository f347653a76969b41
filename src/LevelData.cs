// Data.json 的 Levels：升到下一级所需经验和该级的天使奖励
public class LevelData
{
    public int Exp;
    public Number AngelReward;
}
