/*
 * Receives ad-event callbacks as single strings, splits each one into fields on "||", and writes a
 * tagged Debug.Log line; static and reward events are handled by parallel method pairs. Each
 * public On method parses its input through GetParamsHelper and passes the first field, or for
 * status events the first three, to a private Report method.
 */
using System.Collections.Generic;
using UnityEngine;

public class ISCrimsonEvents : MonoBehaviour
{
    private const string UNITY_SPLITTER = "||";

    /// <summary>
    /// Splitting keeps empty entries, so "A||||B" gives ["A", "", "B"] and field positions stay
    /// fixed; an empty field only logs a warning unless allowEmpty is set, and the array is
    /// returned either way.
    /// </summary>
    private string[] GetParamsHelper(string _params, bool allowEmpty = false)
    {
        // A null _params throws NullReferenceException here.
        var parameters = _params.Split(new string[] { UNITY_SPLITTER }, System.StringSplitOptions.None);
        // check if every param has value.
        foreach (var param in parameters)
        {
            if (string.IsNullOrEmpty(param) && !allowEmpty)
            {
                Debug.LogWarning("ISCUSTOM  empty param in function ");
            }
        }
        return parameters;
    }

    public void OnInitialized(string receivedParams)
    {
        var parms = GetParamsHelper(receivedParams);
        // A string without "||" yields one field, so parms[0] is the whole input.
        Debug.Log("ISCUSTOM: " + parms[0] + " || OnInitialized");
    }

    private void ReportStaticStatus(string className, string p1, string p2)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("Loaded", p1);
        parameters.Add("Notloaded", p2);
    }

    public void OnStaticStatus(string receivedParams)
    {
        // Empty loaded or not-loaded fields pass without a warning here; fewer than three fields
        // makes parms[2] throw IndexOutOfRangeException.
        var parms = GetParamsHelper(receivedParams, true);
        ReportStaticStatus(parms[0], parms[1], parms[2]);
        // The log rejoins the first two fields with "||", so it shows the parsed values rather
        // than the raw string.
        Debug.Log("ISCUSTOMSTATIC: "+ parms[0] + UNITY_SPLITTER + parms[1] +":::" + parms[2] + " || OnStaticStatus");
    }

	private void ReportShowStatic(string className)
	{
	}

	public void OnStaticShow(string receivedParams)
	{
		// Passing false explicitly is the same as the default, so empty fields warn.
		var parms = GetParamsHelper(receivedParams, false);
		ReportShowStatic(parms[0]);
		Debug.Log("ISCUSTOMSTATIC: "+ parms[0] + " || OnStaticShow");
	}

    private void ReportStaticClosed(string className)
    {
    }

    public void OnStaticClosed(string receivedParams)
    {
        var parms = GetParamsHelper(receivedParams);
        ReportStaticClosed(parms[0]);
        Debug.Log("ISCUSTOMSTATIC: " + parms[0] + " || OnStaticClosed");
    }

	private void ReportStaticShowFailed(string className)
	{
	}

	public void OnStaticShowFailed(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportStaticShowFailed(parms[0]);
		Debug.Log("ISCUSTOMSTATIC: " + parms[0] + " || OnStaticShowFailed");
	}

	private void ReportStaticClicked(string className)
	{
	}

	public void OnStaticClicked(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportStaticClicked(parms[0]);
		Debug.Log("ISCUSTOMSTATIC: " + parms[0] + " || OnStaticClicked");
	}

	private void ReportRewardStatus(string className, string p1, string p2)
	{
        var parameters = new Dictionary<string, object>();  
        parameters.Add("Loaded", p1);
        parameters.Add("Notloaded", p2);
	}
    
	public void OnRewardStatus(string receivedParams)
	{
        // Same three-field layout as OnStaticStatus (class name, loaded, not loaded); the log
        // separates the last two with " :: " instead of ":::".
        var parms = GetParamsHelper(receivedParams, true); 
        ReportRewardStatus(parms[0], parms[1], parms[2]);  
        Debug.Log("ISCUSTOMREWARD: " + parms[0] + UNITY_SPLITTER + parms[1] + " :: " + parms[2] + " || OnRewardStatus");
    }

	private void ReportVideoRewarded(string className)
	{
	}

	public void OnRewardVideoRewarded(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportVideoRewarded(parms[0]);
		Debug.Log("ISCUSTOMREWARD: " + parms[0] + " || OnRewardVideoRewarded");
	}

	private void ReportRewardShow(string className)
	{
	}

	public void OnRewardShow(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportRewardShow(parms[0]);
		Debug.Log("ISCUSTOMREWARD: " + parms[0] + " || OnRewardShow");
	}

	private void ReportRewardClosed(string className)
	{
	}

	public void OnRewardClosed(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportRewardClosed(parms[0]);
		Debug.Log("ISCUSTOMREWARD: " + parms[0] + " || OnRewardClosed");
	}

	private void ReportShowFailed(string className)
	{
	}

	public void OnRewardShowFailed(string receivedParams)
	{
		var parms = GetParamsHelper(receivedParams);
		ReportShowFailed(parms[0]);
		Debug.Log("ISCUSTOMREWARD: " + parms[0] + " || OnRewardShowFailed");
	}
}
