/*
 * Saves and loads JSON with Newtonsoft.Json. SetData writes indented text and replaces any
 * existing file; GetData parses the file back. Call CreateDirectory first when the folder may be
 * missing, because File.WriteAllText does not create folders.
 */
using Newtonsoft.Json;
using System.IO;

public static class IOHelper
{
    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public static void SetData(string path, object data)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
    }

    // 文件不存在时返回 default(T)
    public static T GetData<T>(string path)
    {
        if (!File.Exists(path)) return default(T);
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
    }
}
