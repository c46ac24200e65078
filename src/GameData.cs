/*
 * Keeps two stores of settings: an in-memory dictionary of typed values read with GetData and
 * written with SetData, and persistent Unity PlayerPrefs values whose keys all share one fixed
 * prefix. The static constructor runs on first use of the class and copies the saved shake and
 * sound flags into the dictionary, with true as the default. After that, GetData calls see those
 * flags without reading PlayerPrefs. Bools are kept in PlayerPrefs as the ints 1 and 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
    public const string OPT_SOUND = "opt_sound";
    public const string OPT_SHAKE = "opt_shake";
    public const string OPT_LANGUAGE = "opt_language";

    /// <summary>
    /// Values are stored boxed as object and GetData casts them back, so a value must be read with
    /// the same T it was stored with.
    /// </summary>
    static private Dictionary<string, object> datas = new Dictionary<string, object>();

    static GameData()
    {
        SetData<bool>(OPT_SHAKE, GetBool(OPT_SHAKE, true));
        SetData<bool>(OPT_SOUND, GetBool(OPT_SOUND, true));
    }

    public static T GetData<T>(string name)
    {
        // A name that was never set leaves value null, and that null is then cast to T.
        object value = null;
        datas.TryGetValue(name, out value);
        return (T)value;
    }

    public static void SetData<T>(string name, T value)
    {
        // A null or empty name, or a null value, is ignored and leaves any existing entry
        // unchanged.
        if (string.IsNullOrEmpty(name) || value == null)
        {
            return;
        }
        datas[name] = value;
    }

    private const string DATA_NAME_PREF = "AQUAPARK_";

    public static int GetInt(string name, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(DATA_NAME_PREF + name, defaultValue);
    }

    public static void SetInt(string name, int value)
    {
        PlayerPrefs.SetInt(DATA_NAME_PREF + name, value);
    }

    public static bool GetBool(string name, bool defaultValue = false)
    {
        // Any stored int other than 1 reads as false.
        return (PlayerPrefs.GetInt(DATA_NAME_PREF + name, (defaultValue ? 1 : 0)) == 1);
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(DATA_NAME_PREF + name, (value ? 1 : 0));
    }

    public static float GetFloat(string name, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(DATA_NAME_PREF + name, defaultValue);
    }

    public static void SetFloat(string name, float value)
    {
        PlayerPrefs.SetFloat(DATA_NAME_PREF + name, value);
    }

    public static string GetString(string name, string defaultValue = "")
    {
        return PlayerPrefs.GetString(DATA_NAME_PREF + name, defaultValue);
    }

    public static void SetString(string name, string value)
    {
        PlayerPrefs.SetString(DATA_NAME_PREF + name, value);
    }
}
