/*
 * Gives static, typed access to saved game values. Each property reads or writes its own
 * PlayerPrefs key and supplies a default when the key is missing. TotalCoins, RecordDistance and
 * TotalDistance go through AntiHackInt objects instead, which load from prefs on every get and
 * save on every set. The TotalCoins setter also copies the value into PrefsDataAdapter's
 * prefsData. UsedSections and ExploredSections exist only in that prefsData object and are
 * persisted through its SaveInfo. Enum values are stored as their names and parsed back, and dates
 * are stored as strings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerPrefsAdapter : MonoBehaviour
{
    /// <summary>
    /// These strings are the PlayerPrefs key names, so renaming one leaves data saved under the old
    /// name unread. They must stay declared above the AntiHackInt fields. Static field initializers
    /// run in textual order, so a key declared later would still be null when passed to its
    /// constructor.
    /// </summary>
    private static string TOTAL_COINS = "AllCoins";
    private static string RECORD_DISTANCE = "RecordDistance";
    private static string TOTAL_DISTANCE = "TotalDistance";
    private static string SPECIAL_COINS = "SpecialCoins";
    private static string TOTAL_RUN_APP_TIMES = "TotalRunAppTimes";
    private static string NUMBER_OF_DEATH = "NumberOfDeath";
    private static string TOTAL_DISTANCE_RANK = "TotalDistanceRank";
    private static string RECORD_DISTANCE_RANK = "RecordDistanceRank";
    private static string SELECTED_AVATAR = "SelectedAvatar";
    private static string SELECTED_MULTIPLAYER_AVATAR = "SelectedAvatarMulti";
    private static string PLAYER_SKILL = "PlayerSkill";
    private static string DISTANCE_TO_NEXT_SWITCH = "DistanceToNextSwitch";
    private static string INSTALL_TIME = "InstallTIme";
    private static string GAMES_WITH_MULTIPLE_COINS = "GamesWithMultipleCoins";
    private static string PLAYER_ACCOUNT = "PlayerAccount";
    private static string X2_CHARACTER = "X2Character";
    private static string RATE_ME_LAST_TIME = "RateMeLastTime";
    private static string GAMEPLAY_TIME_KEY = "GAMEPLAY_TIME_KEY";
    private static string TOTAL_GAMEPLAY_TIME_KEY = "TOTAL_GAMEPLAY_TIME_KEY";
    private static string GAMEPLAY_COINS = "GAMEPLAY_COINS";
    private static string GAMEPLAY_VIDEO_COINS = "GAMEPLAY_VIDEO_COINS";
    private static string COUNTRY = "Country";
    private static string FIRST_DRAW_AFTER_NEW_VERSION = "FIRST_DRAW_AFTER_NEW_VERSION";
    private static string HOW_MANY_DRAW = "HOW_MANY_DRAW";
    private static string I_SHOW_RATE_ME = "I_SHOW_RATE_ME";
    private static string RATE_ME_SHOW_TIMES = "RATE_ME_SHOW_TIMES";
    private static string OLD_PREFS_BACKUP = "OLD_PREFS_BACKUP";
    private static string PLAYFAB_JSON_STRING = "PLAYFAB_JSON_STRING";
    private static string FULL_SCREEN_ADS = "FULL_SCREEN_ADS";
    private static string LANGUAGE = "Language";
    private static string Play_Fab_Version = "PLAY_FAB_VERSION";
    private static string Play_Fab_Content_Version = "PLAY_FAB_CONTENT_VERSION";
    
    // for preventing save writing hacking
    private static AntiHackInt totalCoins = new AntiHackInt(TOTAL_COINS);
    private static AntiHackInt recordDistance = new AntiHackInt(RECORD_DISTANCE);
    private static AntiHackInt totalDistance = new AntiHackInt(TOTAL_DISTANCE);

    /// <summary>
    /// Each get calls LoadFromPrefs before returning p_value, and each set calls SaveToPrefs, so
    /// this property caches nothing between calls. Only this setter also mirrors its value into
    /// prefsData; RecordDistance and TotalDistance do not.
    /// </summary>
    public static int TotalCoins
    {
        get
        {
            totalCoins.LoadFromPrefs();
            return totalCoins.p_value;
        }
        set
        {
            totalCoins.p_value = value;
            totalCoins.SaveToPrefs();

            Singleton<PrefsDataAdapter>.Instance.prefsData.TotalCoins = value;
        }
    }

    public static int RecordDistance
    {
        get
        {
            recordDistance.LoadFromPrefs();
            return recordDistance.p_value;
        }
        set
        {
            recordDistance.p_value = value;
            recordDistance.SaveToPrefs();
        }
    }

    public static int TotalDistance
    {
        get
        {
            totalDistance.LoadFromPrefs();
            return totalDistance.p_value;
        }
        set
        {
            totalDistance.p_value = value;
            totalDistance.SaveToPrefs();
        }
    }

    public static int SpecialCoins
    {
        get
        {
            return PlayerPrefs.GetInt(SPECIAL_COINS, 0);
        }
        set
        {
            PlayerPrefs.SetInt(SPECIAL_COINS, value);
        }
    }

    /// <summary>
    /// Holds a TotalGamePlayTime value in seconds. RateMe writes it when a prompt becomes due and
    /// compares later play time against it.
    /// </summary>
    public static int RateMeLastTime
    {
        get
        {
            return PlayerPrefs.GetInt(RATE_ME_LAST_TIME, 0);
        }
        set
        {
            PlayerPrefs.SetInt(RATE_ME_LAST_TIME, value);
        }
    }
    /// <summary>
    /// TimeCounterAndReporter's coroutine adds one to this counter and to TotalGamePlayTime every
    /// second of play, so both count seconds.
    /// </summary>
    public static int GamePlayTime
    {
        get
        {
            return PlayerPrefs.GetInt(GAMEPLAY_TIME_KEY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(GAMEPLAY_TIME_KEY, value);
        }
    }
    public static int TotalGamePlayTime
    {
        get
        {
            return PlayerPrefs.GetInt(TOTAL_GAMEPLAY_TIME_KEY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(TOTAL_GAMEPLAY_TIME_KEY, value);
        }
    }
    public static int GamePlayCoins
    {
        get
        {
            return PlayerPrefs.GetInt(GAMEPLAY_COINS, 0);
        }
        set
        {
            PlayerPrefs.SetInt(GAMEPLAY_COINS, value);
        }
    }

    public static int GamePlayVideoCoins
    {
        get
        {
            return PlayerPrefs.GetInt(GAMEPLAY_VIDEO_COINS, 0);
        }
        set
        {
            PlayerPrefs.SetInt(GAMEPLAY_VIDEO_COINS, value);
        }
    }

    public static int TotalRunAppTimes
    {
        get
        {
            return PlayerPrefs.GetInt(TOTAL_RUN_APP_TIMES, 0);
        }
        set
        {
            PlayerPrefs.SetInt(TOTAL_RUN_APP_TIMES, value);
        }
    }


    public static int NumberOfDeath
    {
        get
        {
            return PlayerPrefs.GetInt(NUMBER_OF_DEATH, 0);
        }
        set
        {
            PlayerPrefs.SetInt(NUMBER_OF_DEATH, value);
        }
    }

    public static int TotalDistanceRank
    {
        get
        {
            return PlayerPrefs.GetInt(TOTAL_DISTANCE_RANK,0);
        }
        set
        {
            PlayerPrefs.SetInt(TOTAL_DISTANCE_RANK,value);
        }
    }

    public static int RecordDistanceRank
    {
        get
        {
            return PlayerPrefs.GetInt(RECORD_DISTANCE_RANK, 0);
        }
        set
        {
            PlayerPrefs.SetInt(RECORD_DISTANCE_RANK, value);
        } 
    }

    
    /// <summary>
    /// Routes to one of two separate keys based on MultiplayerManager.GUIMultiplayerMode at the
    /// moment of the call. Switching modes therefore reads or writes a different stored avatar, and
    /// the two choices never overwrite each other.
    /// </summary>
    public static AvatarDefinitions.AvatarEnum SelectedAvatar
    {
        get
        {
            if (MultiplayerManager.GUIMultiplayerMode)
            {
                return SelectedAvatarInMultiplayer;
            }
            return SelectedAvatarInSingle;
        }
        set
        {
            if (MultiplayerManager.GUIMultiplayerMode)
            {
                SelectedAvatarInMultiplayer = value;
            }
            else
            {
                SelectedAvatarInSingle = value;
            }
           
        }
    }

    /// <summary>
    /// A missing key gives Bacteria. A stored name that is not an AvatarEnum member makes
    /// Enum.Parse throw an ArgumentException.
    /// </summary>
    private static AvatarDefinitions.AvatarEnum SelectedAvatarInSingle
    {
        get
        {
            string strValue = PlayerPrefs.GetString(SELECTED_AVATAR, string.Empty);
            AvatarDefinitions.AvatarEnum result = AvatarDefinitions.AvatarEnum.Bacteria;
            if (strValue != string.Empty)
            {
                result = (AvatarDefinitions.AvatarEnum)Enum.Parse(typeof(AvatarDefinitions.AvatarEnum), strValue);
            }

            return result;
        }
        set
        {
            PlayerPrefs.SetString(SELECTED_AVATAR, value.ToString());
        }
    }

    /// <summary>
    /// Uses the same parsing rules as the single-player key, but under its own key name.
    /// </summary>
    private static AvatarDefinitions.AvatarEnum SelectedAvatarInMultiplayer
    {
        get
        {
            string strValue = PlayerPrefs.GetString(SELECTED_MULTIPLAYER_AVATAR, string.Empty);
            AvatarDefinitions.AvatarEnum result = AvatarDefinitions.AvatarEnum.Bacteria;
            if (strValue != string.Empty)
            {
                result = (AvatarDefinitions.AvatarEnum)Enum.Parse(typeof(AvatarDefinitions.AvatarEnum), strValue);
            }

            return result;
        }
        set
        {
            PlayerPrefs.SetString(SELECTED_MULTIPLAYER_AVATAR, value.ToString());
        }
    }

    /// <summary>
    /// Held in memory only and never written to prefs. It is null until something assigns it, and
    /// because it is static, all callers share it.
    /// </summary>
    public static List<string> KillersList { get; set; }

    public static float PlayerSkill
    {
        get
        {
            return PlayerPrefs.GetFloat(PLAYER_SKILL, 0);
        }
        set
        {
            PlayerPrefs.SetFloat(PLAYER_SKILL, value);
        }
    }
    /// <summary>
    /// Returns 6 until a value has been saved.
    /// </summary>
    public static int DistanceToNextSwitch
    {
        get
        {
            return PlayerPrefs.GetInt(DISTANCE_TO_NEXT_SWITCH, 6);
        }

        set
        {
            PlayerPrefs.SetInt(DISTANCE_TO_NEXT_SWITCH, value);
        }
    }

    /// <summary>
    /// The getter returns the live list inside prefsData. Changing that list in place does not call
    /// SaveInfo; only assigning through this setter does.
    /// </summary>
    public static List<string> UsedSections
    {
        get
        {
            return Singleton<PrefsDataAdapter>.Instance.prefsData.usedSections;
        }
        set
        {
            Singleton<PrefsDataAdapter>.Instance.prefsData.usedSections = value;
            Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        }
    }

    /// <summary>
    /// Follows the same rule as UsedSections: only assigning through the setter triggers SaveInfo.
    /// </summary>
    public static List<SectionPrefsInfo> ExploredSections
    {
        get
        {
            return Singleton<PrefsDataAdapter>.Instance.prefsData.exploredSections;
        }
        set
        {
            Singleton<PrefsDataAdapter>.Instance.prefsData.exploredSections = value;
            Singleton<PrefsDataAdapter>.Instance.SaveInfo();
        }
    }

    public static DateTime InstallTime
    {
        get
        {
            // Before the install time is stored, the game counts as installed now.
            string time = PlayerPrefs.GetString(INSTALL_TIME, DateTime.Now.ToString());
            // The value is written with ToString and read with DateTime.Parse, both in the current
            // culture's format.
            return DateTime.Parse(time);
        }
        set
        {
            // Write-once: only the first assignment is stored. TimeCounterAndReporter assigns the
            // current time on every Start, so later launches leave the first install time in
            // place.
            if (!PlayerPrefs.HasKey(INSTALL_TIME))
            {
                PlayerPrefs.SetString(INSTALL_TIME, value.ToString());
            }
        }
    }

    public static int GamesWithMultipleCoins
    {
        get
        {
            // Returns -1 until a value has been saved.
            return PlayerPrefs.GetInt(GAMES_WITH_MULTIPLE_COINS, -1);
        }
        set
        {
            // Lower bound of -200. For example, -250 is stored as -200, while -199 or any larger
            // value is stored unchanged.
            if (value <= -200)
            {
                value = -200;
            }
            PlayerPrefs.SetInt(GAMES_WITH_MULTIPLE_COINS, value);
        }
    }

    public static string OldPrefsBackup
    {
        get
        {
            return PlayerPrefs.GetString(OLD_PREFS_BACKUP, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(OLD_PREFS_BACKUP, value);
        }
    }

    public static string FullScreenAds
    {
        get
        {
            return PlayerPrefs.GetString(FULL_SCREEN_ADS, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(FULL_SCREEN_ADS, value);
        }
    }

    public static string PlayFabJsonString
    {
        get
        {
            return PlayerPrefs.GetString(PLAYFAB_JSON_STRING, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(PLAYFAB_JSON_STRING, value);
        }
    }

    public static string PlayFabVersion
    {
        get
        {
            return PlayerPrefs.GetString(Play_Fab_Version, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(Play_Fab_Version, value);
        }
    }

    public static string PlayFabContentVersion
    {
        get
        {
            return PlayerPrefs.GetString(Play_Fab_Content_Version, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(Play_Fab_Content_Version, value);
        }
    }

    public static int Language
    {
        get
        {
            // Without an explicit default, GetInt returns 0 for a missing key.
            return PlayerPrefs.GetInt(LANGUAGE);
        }
        set
        {
            PlayerPrefs.SetInt(LANGUAGE, value);
        }
    }

    public static string PlayerAccount
    {
        get
        {
            return PlayerPrefs.GetString(PLAYER_ACCOUNT, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(PLAYER_ACCOUNT, value);
        }
    }

  
    public static AvatarDefinitions.AvatarEnum X2Character
    {
        get
        {
            string strValue = PlayerPrefs.GetString(X2_CHARACTER, string.Empty);
            // Unlike the selected avatar, a missing key here gives None.
            AvatarDefinitions.AvatarEnum result = AvatarDefinitions.AvatarEnum.None;
            if (strValue != string.Empty)
            {
                result = (AvatarDefinitions.AvatarEnum)Enum.Parse(typeof(AvatarDefinitions.AvatarEnum), strValue);
            }

            return result;
        }
        set
        {
            PlayerPrefs.SetString(X2_CHARACTER, value.ToString());
        }
    }

    public static string Country
    {
        get
        {
            // Before any country is saved, this returns UrlCountryChecker.DEFAULT_COUNTRY.
            return PlayerPrefs.GetString(COUNTRY, UrlCountryChecker.DEFAULT_COUNTRY);
        }
        set
        {
            PlayerPrefs.SetString(COUNTRY, value);
        }
    }


    public static bool FirstDrawAfterNewVersion
    {
        get
        {
            // The stored default of 1 reads as true. Any nonzero stored value also reads true, and
            // the setter writes 1 or 0.
            return System.Convert.ToBoolean(PlayerPrefs.GetInt(FIRST_DRAW_AFTER_NEW_VERSION, 1));
        }
        set
        {
            PlayerPrefs.SetInt(FIRST_DRAW_AFTER_NEW_VERSION, System.Convert.ToInt32(value));
        }
    }

    public static int HowManyDraw//всего драо для игорока
    {
        get
        {
            return PlayerPrefs.GetInt(HOW_MANY_DRAW, 0);
        }
        set
        {
            PlayerPrefs.SetInt(HOW_MANY_DRAW, value);
        }
    }

    public static bool IShowRateMe
    {
        get
        {
            // The read is the opposite of the stored flag. It is true while the stored value is 0
            // or missing, so assigning true stores 1 and makes the next read false.
            return PlayerPrefs.GetInt(I_SHOW_RATE_ME,0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(I_SHOW_RATE_ME, value ? 1 : 0);
        }
    }

    /// <summary>
    /// RateMe stops offering the prompt once this count reaches 3.
    /// </summary>
    public static int RateMeShowTimes
    {
        get
        {
            return PlayerPrefs.GetInt(RATE_ME_SHOW_TIMES, 0);
        }
        set
        {
            PlayerPrefs.SetInt(RATE_ME_SHOW_TIMES, value);
        }
    }
}
