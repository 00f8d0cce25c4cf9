/*
 * Static front end to a single CustomPrefsPlugin that exposes rank values stored as ints under
 * fixed keys. The plugin is created in Awake, so an instance of this component must have awoken
 * before any static member is used. The property setters only change memory; SaveData must be
 * called to persist them.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public enum CustomPrefsAction { SetValue, GetValue };

public class CustomPrefs : MonoBehaviour
{
    #region KEYNAMES
    static string RANK = "Rank";
    static string RANK_POINTS = "RankPoints";
    static string RANK_LEVEL = "RankLevel";
    #endregion

    #region PLUGIN
    static private CustomPrefsPlugin customPrefsPlugin;

    void Awake()
    {
        customPrefsPlugin = new CustomPrefsPlugin();
    }

    public static void SaveData()
    {
        customPrefsPlugin.SaveData();
    }

    public static void ClearAll()
    {
        customPrefsPlugin.SetToDefault();
    }

    public static CustomPrefsPlugin GetCustomPrefsPlugin()
    {
        return customPrefsPlugin;
    }

    #endregion

    /// <summary>
    /// Rank and RankLevel read as 1, and RankPoints as 0, until a value has been set.
    /// </summary>
    public static int Rank
    {
        get { return GetValue(RANK, 1); }
        set { SetValue(RANK, value); }
    }

    public static int RankPoints
    {
        get { return GetValue(RANK_POINTS, 0); }
        set { SetValue(RANK_POINTS, value); }
    }

    public static int RankLevel
    {
        get { return GetValue(RANK_LEVEL, 1); }
        set { SetValue(RANK_LEVEL, value); }
    }

    #region REGISTERS
    private static void SetValue<T>(string keyName, T value)
    {
        customPrefsPlugin.SetValue<T>(keyName, value);
    }

    private static T GetValue<T>(string keyName, T defaultValue)
    {
        return customPrefsPlugin.GetValue<T>(keyName, defaultValue);
    }
    #endregion
}
