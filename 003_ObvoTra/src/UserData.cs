/*
 * Thin static wrappers over PlayerPrefs. Bools are stored as ints, 1 for true and 0 for false, and
 * nothing here calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// Values kept on this device only.
/// </summary>
public static class UserData
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true, so a stored 2 gives false. A missing key gives the
        // default.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
