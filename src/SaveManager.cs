/*
 * Keeps the player data file in step with the game. Awake creates the save folder and writes
 * default data when the file is missing. Pausing or quitting writes GamePlayerDataModel.Instance
 * back to that file.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    private void Awake()
    {
        string folderPath = GameDefines.SAVEDATA_DIRECTORY;
        IOHelper.CreateDirectory(folderPath);

        string filePath = GameDefines.FILENAME;
        FileInfo fileInfo = new FileInfo(filePath);
        if (!fileInfo.Exists)
        {
            IOHelper.SetData(filePath, GamePlayerDataModel.GetDefaultGamePlayerDataModel());
        }
    }

    private void OnApplicationQuit()
    {
        GamePlayerDataModel.Instance.LeftTime = System.DateTime.Now;
        SaveData();
    }

    private void OnApplicationPause(bool state)
    {
        // LeftTime is stamped only on pausing, but the data is saved on resume as well.
        if(state)
            GamePlayerDataModel.Instance.LeftTime = System.DateTime.Now;
        SaveData();
    }

    public static void SaveData ()
    {
        IOHelper.SetData(GameDefines.FILENAME, GamePlayerDataModel.Instance);
    }
}
