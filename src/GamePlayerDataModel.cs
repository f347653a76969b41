/*
 * Holds the player's saved state, loaded lazily. The first Instance access reads the save file
 * through IOHelper, or builds the defaults when there is no file, and keeps the result in the
 * static instance until that field is cleared. MoneyPerSec is computed rather than saved: it is
 * the sum of Output over the occupied shovel slots.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class GamePlayerDataModel
{
    public static GamePlayerDataModel instance;

    public static GamePlayerDataModel Instance
    {
        get
        {
            // Setting instance to null, as the scene loader does, makes the next access load
            // again.
            if (instance == null)
            {
                instance = IOHelper.GetData<GamePlayerDataModel>(GameDefines.FILENAME);
                // GetData gives default(T), which is null here, when the file is missing.
                if (instance == null)
                {
                    instance = GetDefaultGamePlayerDataModel();
                }
            }
            return instance;
        }
    }

    public Number Money;
    public Number MoneyCollection;
    public Number GetMoneyLastTime;
    public Number Reward;

    public int Level;
    public int Exp;
    public int MissionLevel;
    public int MaxShovelLevel;
    public int TeachStep;

    // 加速剩余总秒数，从 SpeedUpStartTime 起算
    public int SpeedUpTotalTime;
    public DateTime SpeedUpStartTime;
    public DateTime LeftTime;

    public bool IsFirstPlay;
    public bool StoreTeach;
    public bool AdTeach;
    public bool IsMute;

    // 每个等级铲子的购买次数，下标为 Level - 1
    public int[] BuyTimes;
    public Dictionary<int, ShovelContainer> shovels;
    public Dictionary<int, UncleContainer> uncles;

    [JsonIgnore]
    public Number MoneyPerSec
    {
        get
        {
            // + returns a new Number, so summing never changes the shovels' own Output objects.
            var sum = Number.Zero;
            foreach (var container in shovels.Values)
            {
                // Slots with Level 0 are skipped; reading their Data would index ShovelDatas at
                // −1.
                if (container.HasData) sum += container.Data.Output;
            }
            return sum;
        }
    }

    public static GamePlayerDataModel GetDefaultGamePlayerDataModel()
    {
        var model = new GamePlayerDataModel();
        // "100 N" parses as 100 × 1000⁰ = 100.
        model.Money = new Number("100 N");
        model.MoneyCollection = Number.Zero;
        model.GetMoneyLastTime = Number.Zero;
        model.Reward = Number.Zero;
        model.Level = 1;
        model.Exp = 0;
        model.MissionLevel = 3;
        model.MaxShovelLevel = 1;
        model.TeachStep = 0;
        model.SpeedUpTotalTime = 0;
        model.SpeedUpStartTime = DateTime.Now;
        model.LeftTime = DateTime.Now;
        model.IsFirstPlay = true;
        model.StoreTeach = true;
        model.AdTeach = true;
        model.IsMute = false;
        // BuyTimes is indexed by Level − 1, so 25 entries cover shovel levels 1 to 25.
        model.BuyTimes = new int[25];
        model.shovels = new Dictionary<int, ShovelContainer>();
        // The game starts with four empty slots, keyed 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            model.shovels.Add(i, new ShovelContainer());
        }
        model.uncles = new Dictionary<int, UncleContainer>();
        return model;
    }
}
