/*
 * Writes settings JSON as files under a project assets folder, then reads them back as TextAssets
 * through Resources, which looks up paths inside a Resources folder and without the file
 * extension.
 */
using System.IO;
using UnityEngine;

public static class JsonSettingsManager
{
    private static string defaultSavePath = "Assets/Resources/Settings/";
    private static string defaultLoadPath = "Settings/";

    public static void Save(string data, string name, string path = "")
    {
        if (path == string.Empty)
        {
            path = defaultSavePath;
        }

        Debug.Log("Writing settings file [" + name + "] to " + path);
        // Path, name and extension are joined as given, so a custom path needs its own trailing
        // slash.
        File.WriteAllText(path + name + ".json", data);
    }

    public static string Load(string name, string path = "")
    {
        if (path == string.Empty)
        {
            path = defaultLoadPath;
        }

        TextAsset jsonFile = Resources.Load<TextAsset>(path + name);
        // Resources.Load returns null for a missing asset, so reading text here then throws.
        return jsonFile.text;
    }
}
