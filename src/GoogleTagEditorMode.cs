/*
 * Holds editor-side data, a JSON asset and key/value pairs, and two getters. Both getters read
 * through the tag manager singleton, not through these fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GoogleTagEditorMode : MonoBehaviour
{
    public TextAsset jsonFile;
    public List<Value> editorValues;

    [Serializable]
    public class Value
    {
        public string key;
        public string value;
    }

    public int GetAchievementFrequency()
    {
		// The long is cast to int without a check, so a value outside int range wraps.
		return (int)GoogleTagManagerPlugin.Instance.GetLong ("AchievementFrequency");
	}

    public string GetVariation()
    {
		return GoogleTagManagerPlugin.Instance.GetString ("siema");
    }
}
