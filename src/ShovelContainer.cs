/*
 * Holds one grid slot's saved state: JSON keeps only Level and ignores Grid and the computed
 * members. Data looks up ShovelDatas[Level − 1], so use it only when HasData is true.
 */
using Newtonsoft.Json;

// 一个格子；Level 为 0 表示空格
public class ShovelContainer
{
    public int Level;

    [JsonIgnore]
    public ShovelGrid Grid;

    [JsonIgnore]
    public bool HasData
    {
        get { return Level > 0; }
    }

    [JsonIgnore]
    public ShovelData Data
    {
        get { return DataManager.ShovelDatas[Level - 1]; }
    }

    public void SetData(ShovelData data)
    {
        Level = data.Level;
    }
}
