/*
 * Boots the game scene for one test: Start points persistent data at a new temporary folder, sets
 * language, network and a 1080 by 1920 screen, and can write a save before console output is sent
 * into Log. It then loads the scene and runs it for 0.2 s. Do feeds text commands to the running
 * program, and Screen, Model and View read its state back. Tests run one at a time because they
 * share this static state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the scene that example/ builds, on a save of the test's own, and types commands into it.
static class Game
{
    public static StringWriter Log;

    public static void Start(Action<GamePlayerDataModel> save = null, SystemLanguage language = SystemLanguage.English)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory("miner").FullName;
        Application.systemLanguage = language;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Screen.width = 1080;
        UnityEngine.Screen.height = 1920;
        if (save != null)
        {
            var model = GamePlayerDataModel.GetDefaultGamePlayerDataModel();
            // A save skips the first-play tutorial and teaching prompts and puts a level 1 shovel
            // in cell 0. Without a save, the game starts from its own first-play defaults.
            model.IsFirstPlay = model.StoreTeach = model.AdTeach = false;
            model.shovels[0].SetData(DataManager.ShovelDatas[0]);
            save(model);
            IOHelper.CreateDirectory(GameDefines.SAVEDATA_DIRECTORY);
            IOHelper.SetData(GameDefines.FILENAME, model);
        }
        Log = new StringWriter();
        Console.SetOut(Log);
        Scene.Load();
        Player.RunFor(0.2f);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
    }

    public static string Screen => Player.TextScreen();
    public static GamePlayerDataModel Model => GamePlayerDataModel.Instance;
    public static UIGameView View => Scene.GameView.GetComponent<UIGameView>();
}
