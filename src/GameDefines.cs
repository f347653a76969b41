/*
 * Save paths under Unity's persistentDataPath: the SaveData folder and the GamePlayerData.json
 * file inside it, built again on each read.
 */
using UnityEngine;

public class GameDefines
{
    public static string SAVEDATA_DIRECTORY
    {
        get { return Application.persistentDataPath + "/SaveData"; }
    }

    public static string FILENAME
    {
        get { return SAVEDATA_DIRECTORY + "/GamePlayerData.json"; }
    }
}
