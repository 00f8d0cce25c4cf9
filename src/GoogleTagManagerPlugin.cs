/*
 * Wraps an Android Java tag-manager object created in Awake from the current Unity activity, and
 * offers typed, cached reads of container values plus data-layer pushes. Initialize pushes player
 * flags, loads the container, and picks an experiment: when the container is not default and has
 * no expKey, it draws a weighted, shuffled list from "ExperimentWeights" and reloads with each
 * expID until one yields an expKey. The chosen key is stored under GTM_EXP_ID and pushed again on
 * the next launch. The typed getters share GetValue, which keeps one cache list per type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleTagManagerPlugin : Singleton<GoogleTagManagerPlugin>
{
    /// <summary>
    /// Holds one fetched value with the time it was fetched; GetValue treats it as stale after
    /// timeToCache hours.
    /// </summary>
    public class CachedValue<T>
    {
        public T value;
        public string name;
        public DateTime refreshedTime;
        public float timeToCache; //in hours

        public CachedValue(string name, T value){
            this.name = name;
            this.value = value;
            this.refreshedTime = DateTime.Now;
            // Each entry gets its own lifetime, so values fetched together don't all expire on the
            // same call.
            this.timeToCache = UnityEngine.Random.Range(1.0f, 1.5f); //time in hours
        }
    }

    public string containerID;
    public string IOSContainerID; 
    public string binaryContainerName;
    public bool debugMode = false;

    /// <summary>
    /// Set in Awake; every container call goes through it, so none works before Awake has run.
    /// </summary>
    private AndroidJavaObject GTMPlugin;
    /// <summary>
    /// Holds the result of the latest LoadContainer call, which may be an experiment reload.
    /// </summary>
    private bool loaded = false;
    private GoogleTagEditorMode googleTagEditor;
    
    /// <summary>
    /// One cache per type, so a name read as both string and long is fetched and cached separately.
    /// </summary>
    private List<CachedValue<double>> cachedDoubles = new List<CachedValue<double>> ();
    private List<CachedValue<long>> cachedLongs = new List<CachedValue<long>> ();
    private List<CachedValue<string>> cachedStrings = new List<CachedValue<string>> ();
    private List<CachedValue<bool>> cachedBools = new List<CachedValue<bool>> ();

    private void PushCustomConditionsToDataLayer()
    {
    }

    private void Initialize()
    {
        PushCustomConditionsToDataLayer();

        // Pushes the expID saved on an earlier launch, an empty string on first run, before the
        // container loads.
        PushValueToDataLayer("expID", PlayerPrefs.GetString("GTM_EXP_ID"));

        // GTM_OLD_PLAYER is written at the end of Initialize, so this is true until one Initialize
        // has finished.
        bool newPlayer = !PlayerPrefs.HasKey("GTM_OLD_PLAYER");
        PushValueToDataLayer("IsNewPlayer", newPlayer.ToString());

        bool neverHadExp = !PlayerPrefs.HasKey("GTM_HAD_EXP");
        PushValueToDataLayer("NeverHadExp", neverHadExp.ToString());
        
        LoadContainer();
        // forceRefresh skips the cache; a cached expKey would hide the value from a freshly loaded
        // container.
        string expKey = GetString("expKey", true);

        if(IsDefault() == false)
        {
            if (expKey == string.Empty || expKey == null)
            {
                string gtmExpKey = string.Empty;
                string expWeights = GetString("ExperimentWeights", true);
                List<string> expList = GetExpIDList(expWeights);

                // expID is set to "0" before the candidates are tried, replacing the saved value
                // pushed above.
                PushValueToDataLayer("expID", "0");

                // With weights "A-2;B-1" the list might be B, A, A, so A can be tried twice before
                // the list runs out.
                while (gtmExpKey.Length == 0 && expList.Count > 0)
                {
                    var poppedExperiment = expList[0];
                    expList.RemoveAt(0);

                    // Switch out the experiment

                    this.PushValueToDataLayer("expID", poppedExperiment);
                    this.LoadContainer();

                    gtmExpKey = this.GetString("expKey", true);

                    if (gtmExpKey.Length > 0)
                    {
                        PlayerPrefs.SetString("GTM_HAD_EXP", "True");
                        break;
                    }
                }

                // If no candidate gave a key, an empty string is saved, so the next launch pushes
                // an empty expID and draws again.
                PlayerPrefs.SetString("GTM_EXP_ID", gtmExpKey);
            }
            else
            {
                PlayerPrefs.SetString("GTM_EXP_ID", expKey);
            }
        }
        else
        {
            PlayerPrefs.SetString("GTM_EXP_ID", expKey);
        }


        PlayerPrefs.SetString("GTM_OLD_PLAYER", "True"); // used only for proffiling new users
    }

    /// <summary>
    /// Reinitializes the Java object with the current data layer; Initialize relies on this to
    /// switch experiments.
    /// </summary>
    private void LoadContainer()
    {
        loaded = GTMPlugin.Call<bool>("Initialize", containerID, binaryContainerName, debugMode);
    }

    private void Awake()
    {
        base.Awake();

        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            GTMPlugin = new AndroidJavaObject("com.telrenex.gtm.GTMPlugin", currentActivity, gameObject.name);

            Initialize();
            // Only the result of the last LoadContainer call is checked.
            if (!loaded)
                Debug.LogError("TagManagerLoadError");

            if (debugMode)
            {
                Debug.Log("GoogleTagManager IsDefault: " + IsDefault());
            }
        }

    }

	// I N T E R F A C E   M E T H O D S 

    public string GetString(string valueName, bool forceRefresh = false){
        return GetValue<string>(valueName, cachedStrings, forceRefresh);
    }
    
    public bool GetBool(string valueName, bool forceRefresh = false){
        return GetValue<bool>(valueName, cachedBools, forceRefresh);
    }

    /// <summary>
    /// Convert.ToInt32 throws OverflowException when the long is outside int range.
    /// </summary>
    public int GetInt(string valueName, bool forceRefresh = false){
		return Convert.ToInt32(GetLong (valueName, forceRefresh));
	}

    public long GetLong(string valueName, bool forceRefresh = false){
        return GetValue<long>(valueName, cachedLongs, forceRefresh);
    }

	/// <summary>
	/// Narrowing to float can lose precision for large or finely detailed doubles.
	/// </summary>
	public float GetFloat(string valueName, bool forceRefresh = false){
        return Convert.ToSingle(GetDouble(valueName, forceRefresh));
    }

    public double GetDouble(string valueName, bool forceRefresh = false){
        return GetValue<double>(valueName, cachedDoubles, forceRefresh);
    }
	// R E A L   M E T H O D S

	//Private helper functions
    private T GetContainerValue<T> (string valueName){
        // Picks the Java getter of the matching type; any other T returns default without a plugin
        // call.
        if (typeof(T) == typeof(string))
            return GTMPlugin.Call<T>("GetString", valueName);

        if (typeof(T) == typeof(bool))
            return GTMPlugin.Call<T>("GetBool", valueName);

        if (typeof(T) == typeof(long))
            return GTMPlugin.Call<T>("GetLong", valueName);

        if (typeof(T) == typeof(double))
            return GTMPlugin.Call<T>("GetDouble", valueName);
        
        return default(T);
    }

	/// <summary>
	/// Example: the first read of a name fetches it and caches it with a lifetime of, say, 1.2
	/// hours; later reads return the cached value until 72 minutes pass, then refetch. forceRefresh
	/// always refetches.
	/// </summary>
	private T GetValue<T>(string valueName, List<CachedValue<T>> cachedList, bool forceRefresh){
        bool cached = false;
        T value;
		
        CachedValue<T> cachedValue = cachedList.Find(x => x.name == valueName);
        if (forceRefresh || cachedValue == null ||
			(DateTime.Now - cachedValue.refreshedTime).TotalHours > cachedValue.timeToCache) {
            value = GetContainerValue<T>(valueName);
			// On a first lookup cachedValue is null and nothing is removed; otherwise the stale
			// entry is dropped so each name keeps one entry.
			if (cachedList.Contains(cachedValue))
				cachedList.Remove(cachedValue);
			
            cachedValue = new CachedValue<T>(valueName, value);
            cachedList.Add(cachedValue);
            cached = false;
        }
        else
        {
            value = cachedValue.value;
            cached = true;
        }
        if (debugMode)
            Debug.Log("GoogleTagManager variable ( cached - " + cached + "): " + valueName + " = " + value);
        
        return value;
    }

    /// <summary>
    /// This and the methods below pass straight through to Java methods of the same name, uncached.
    /// </summary>
    public void PushValueToDataLayer(string key, string value){
        GTMPlugin.Call("PushValueToDataLayer", key, value);
    }

    public string GetValueFromDataLayer(string key){
        return GTMPlugin.Call<string>("GetValueFromDataLayer", key);
    }

    public void Refresh()
    {
        GTMPlugin.Call("Refresh");
    }

    public long GetLastRefreshTime()
    {
        return GTMPlugin.Call<long>("GetLastRefreshTime");
    }
    
    public bool IsDefault()
    {
        return GTMPlugin.Call<bool>("IsDefault");
    }

    public bool IsLoaded()
    {
        return loaded;
    }

    // E X P E R I M E N T   V A R I A T I O N   D E T E R M I N A T I O N
    

    private bool StringArrayContains(string[] array, string target)
    {
        // Compares with ==, so the match is ordinal and case-sensitive; an empty array returns
        // false.
        foreach (var value in array)
        {
            if (value == target)
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Parses "id-weight;" entries, adds each id weight times, then draws without replacement. For
    /// "A-2;B-1;" the lottery is A, A, B and the result a random order of it. Empty text gives an
    /// empty list; an entry without '-' or with a non-numeric weight throws.
    /// </summary>
    private List<string> GetExpIDList(string weightsText)
    {
        List<string> experiments = new List<string>();
        List<string> lottery = new List<string>();

        if (weightsText.Length == 0)
            return experiments;

        // Trimming the trailing ';' keeps Split from making an empty last entry, which would fail
        // at exp[1].
        weightsText = weightsText.TrimEnd(';');
        var entries = weightsText.Split(';');

        foreach(var entry in entries)
        {
            var exp = entry.Split('-');

            for(int i = 0; i < int.Parse(exp[1]); ++i)
                lottery.Add(exp[0]);
        }

        var count = lottery.Count;

        for (int i = count - 1; i >= 0; --i)
        {
            // Range's upper bound is exclusive, so each pick is uniform over the i + 1 items still
            // left.
            var randomIndex = UnityEngine.Random.Range(0, i + 1);

            experiments.Add(lottery[randomIndex]);
            lottery.RemoveAt(randomIndex);
        }

        return experiments;
    }
}
