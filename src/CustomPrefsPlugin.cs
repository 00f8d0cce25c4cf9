/*
 * Keeps a string-to-object dictionary in memory and persists it as a BinaryFormatter stream,
 * Base64-encoded, in one PlayerPrefs string. The constructor loads immediately, and later reads
 * and writes touch only memory until SaveData is called. Loading decodes the stream as NRBF
 * records and rebuilds the dictionary from its key/value pairs. A separate cloud form packs the
 * same bytes into a string through CommonMethods instead of Base64.
 */
using System;
using System.Collections.Generic;
using System.Formats.Nrbf;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class CustomPrefsPlugin
{
    Dictionary<string, object> data;

    //PREFS SETTINGS
    const string playerPrefsKey = "CUSTOM_PREFS_PLAYER_PREFS_SLOT";

    #region Loading and Reading
    public CustomPrefsPlugin()
    {
        LoadData();
    }

    public void SetDataFromCloud(string cloudString)
    {
        SetDataFromByteArray(CommonMethods.GetBytes(cloudString));
    }

    /// <summary>
    /// Packs two serialized bytes into each char with CommonMethods.GetString. SetDataFromCloud
    /// unpacks them with GetBytes, so the two methods form a pair and must not be mixed with the
    /// Base64 form.
    /// </summary>
    public string GetDataForCloud()
    {
        return CommonMethods.GetString(GetDataAsByteArray());
    }

    string GetDataAsString()
    {
        byte[] bytes = GetDataAsByteArray();
        return Convert.ToBase64String(bytes);
    }

    byte[] GetDataAsByteArray()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, data);
        return ms.ToArray();
    }

    /// <summary>
    /// A null or empty array yields a new empty dictionary. A decode failure, or a root record of
    /// another type, yields null. Values are taken as raw record values.
    /// </summary>
    Dictionary<string, object> GetDictionaryFromByteArray(byte[] dataArray)
    {
        if (dataArray != null && dataArray.Length > 0)
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(dataArray, 0, dataArray.Length);
                stream.Position = 0;

                // The data BinaryFormatter wrote is read back as records, so it can make no other object.
                ClassRecord root = (ClassRecord)NrbfDecoder.Decode(stream);
                if (!root.TypeNameMatches(typeof(Dictionary<string, object>)))
                    return null;
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                if (root.HasMember("KeyValuePairs"))
                    foreach (ClassRecord pair in root.GetArrayRecord("KeyValuePairs").GetArray(typeof(KeyValuePair<string, object>[])))
                        dictionary.Add(pair.GetString("key"), pair.GetRawValue("value"));
                return dictionary;
            }
            catch
            {
                Debug.LogError("CustomPrefsPlugin error while loading data");
                return null;
            }
        }
        else
        {
            return new Dictionary<string, object>();
        }
    }

    private void SetDataFromString(string dataString)
    {
        SetDataFromByteArray(Convert.FromBase64String(dataString));
    }

    private void SetDataFromByteArray(byte[] dataArray)
    {
        data = GetDictionaryFromByteArray(dataArray);
        // Data that fails to load reads as empty, and the saved data is not overwritten with it.
        if (data == null)
            data = new Dictionary<string, object>();
        else
            this.SaveData();
    }

    public void SetDictionary(Dictionary<string, object> dictionary)
    {
        data = dictionary;
        this.SaveData();
    }

    public Dictionary<string, object> GetDictionary()
    {
        return data;
    }

    /// <summary>
    /// PlayerPrefs returns an empty string when the key is missing, which decodes to an empty
    /// array. So a first run starts with an empty dictionary and saves it at once.
    /// </summary>
    private void LoadData()
    {
        string saveDataString = PlayerPrefs.GetString(playerPrefsKey);
        SetDataFromString(saveDataString);
    }

    public void SaveData()
    {
        string saveDataString = GetDataAsString();
        PlayerPrefs.SetString(playerPrefsKey, saveDataString);
    }

    public void SetToDefault()
    {
        this.data = new Dictionary<string, object>();
        this.SaveData();
    }

    /// <summary>
    /// The cast unboxes the stored object, so T must match the stored type exactly: an int stored
    /// under a key cannot be read back as a long or a float.
    /// </summary>
    public T GetValue<T>(string keyName, T defaultValue)
    {
        T obj = default(T);

        if (data.ContainsKey(keyName))
            obj = (T)data[keyName];
        else
            obj = defaultValue;

        return obj;
    }

    public void SetValue<T>(string keyName, T value)
    {
        ReplaceOrAdd(keyName, value);
    }

    void ReplaceOrAdd<T>(string keyName, T value)
    {
        if (data.ContainsKey(keyName))
            data.Remove(keyName);

        data.Add(keyName, value);
    }
    #endregion
}
