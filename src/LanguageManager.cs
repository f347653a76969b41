/*
 * Returns a text by number from DataManager.LanguageDatas, in Chinese when the system language is
 * Chinese or ChineseSimplified and in English otherwise, so ChineseTraditional gets English. The
 * language is read again on every access, and an unknown number throws KeyNotFoundException.
 */
using UnityEngine;

public class LanguageManager : MonoSingleton<LanguageManager>
{
    public bool Chinese
    {
        get
        {
            var language = Application.systemLanguage.ToString();
            return language == "Chinese" || language == "ChineseSimplified";
        }
    }

    // 文本在 Data.json 的 Language 里，按编号取
    public string this[int index]
    {
        get
        {
            var data = DataManager.LanguageDatas[index];
            return Chinese ? data.Chinese : data.English;
        }
    }
}
