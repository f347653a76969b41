/*
 * Parses the Resources text asset Data once, in the static constructor on first use of
 * DataManager, into shovel and level lists and a language dictionary keyed by number. RewardDatas
 * is the same list object as LevelDatas, not a copy.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class DataManager
{
    public static List<ShovelData> ShovelDatas;
    public static List<LevelData> LevelDatas;
    // 天使奖励与等级数据在同一张表里
    public static List<LevelData> RewardDatas;
    public static Dictionary<int, LanguageData> LanguageDatas;

    static DataManager()
    {
        var root = JObject.Parse(Resources.Load<TextAsset>("Data").text);
        ShovelDatas = root["Shovels"].ToObject<List<ShovelData>>();
        LevelDatas = root["Levels"].ToObject<List<LevelData>>();
        RewardDatas = LevelDatas;
        LanguageDatas = root["Language"].ToObject<Dictionary<int, LanguageData>>();
    }
}
