/*
 * Static typed wrapper over PlayerPrefs: each getter returns its default when the key is missing.
 * Booleans are stored as 0 or 1, dates as DateTime text, and a Vector3 as "x|y|z". Init compares
 * the stored app version with the running one, sets the install flags and then stores the current
 * version. Nothing reaches disk until Save is called.
 */
using System;
using UnityEngine;

public class UserPrefs : MonoBehaviour
{
    private static readonly string versionPPKey = "appVersion";

    public static bool isNewVersion = false;
    public static bool isNewInstall = false;
    public static string previousAppVersion = string.Empty;

    /// <summary>
    /// VersionチェックのみのInit
    /// </summary>
    public static void Init()
    {
        // Cleared on each call; after the first Init the stored version already matches, so a
        // repeat call reports no new version.
        isNewVersion = false;
        isNewInstall = false;
        previousAppVersion = string.Empty;

        // 保存されているアプリバージョンの確認
        if (HasKey(versionPPKey))
        {
            // Any string difference, including a downgrade, counts as a new version.
            previousAppVersion = GetString(versionPPKey, string.Empty);
            // 保存されているアプリバージョンと現在のアプリバージョンを比較
            if (previousAppVersion != Application.version)
                isNewVersion = true;
        }
        else
            isNewInstall = true;

        // 現在のバージョンを保存
        SetString(versionPPKey, Application.version);
        Debug.Log("Application.version: " + Application.version + " isNewInstall: " + isNewInstall + " isNewVersion: " + isNewVersion + " previousAppVersion: " + previousAppVersion);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Any nonzero stored int reads back as true.
            int intPref = PlayerPrefs.GetInt(key);
            if (intPref == 0)
                return false;
            else
                return true;
        }
        else
            return defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        if (value == true)
            PlayerPrefs.SetInt(key, 1);
        else
            PlayerPrefs.SetInt(key, 0);
    }

    /// <summary>
    /// The default of -1 can only show a missing key if -1 is never stored as a real value.
    /// </summary>
    public static int GetInt(string key, int defaultValue = -1)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetInt(key);
        else
            return defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = -1)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetFloat(key);
        else
            return defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key);
        else
            return defaultValue;
    }

    public static void SetDate(string key, System.DateTime value)
    {
        // Written with the current culture's format, and DateTime.Parse in GetDate reads it back
        // the same way; a string it cannot parse throws.
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static System.DateTime GetDate(string key, System.DateTime defaultValue = new System.DateTime())
    {
        if (PlayerPrefs.HasKey(key))
            return DateTime.Parse(PlayerPrefs.GetString(key));
        else
            return defaultValue;
    }

    public static void SetVector3(string key, Vector3 value)
    {
        // Each float is formatted with the current culture, and GetVector3 parses it with the same
        // culture.
        PlayerPrefs.SetString(key, $"{value.x}|{value.y}|{value.z}");
    }

    public static Vector3 GetVector3(string key, Vector3 defaultValue = new Vector3())
    {
        if (PlayerPrefs.HasKey(key))
        {
            Vector3 result = defaultValue;
            string[] strs = PlayerPrefs.GetString(key).Split('|');
            // Anything but exactly three parseable parts returns the default: "1|2" splits into
            // two parts and falls back.
            if (
                strs.Length == 3 &&
                float.TryParse(strs[0], out result.x) &&
                float.TryParse(strs[1], out result.y) &&
                float.TryParse(strs[2], out result.z)
                )
                return result;
            else
                return defaultValue;
        }
        else
            return defaultValue;
    }

    public static void Save()
    {
        // Writes all pending PlayerPrefs changes to disk.
        PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        // Checks first, so deleting a missing key does nothing.
        if (PlayerPrefs.HasKey(key))
            PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Keyが登録されているか確認する
    /// </summary>
    /// <returns>True:存在する Falls:存在しない</returns>
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
