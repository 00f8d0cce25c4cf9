/*
 * Extends the distance display with the player's record and total-distance ranks, animating each
 * from the last shown value to the current stored one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoggedTemplate : NotLoggedTemplate {

	public Text recordRank;
	public Text totalDistanceRank;

	private int lastRecordRank;
	private int lastTotalDistanceRank;

	/// <summary>
	/// Unity calls this instead of the base Awake, so base.Awake is called to read the distances
	/// and fetch the counting component.
	/// </summary>
	void Awake () {
		lastRecordRank = PlayerPrefsAdapter.RecordDistanceRank;
		lastTotalDistanceRank = PlayerPrefsAdapter.TotalDistanceRank;
		base.Awake ();
	}
	
	public override void Refresh () {
		base.Refresh ();
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(textCounting.StartAnim(totalDistanceRank,lastTotalDistanceRank, PlayerPrefsAdapter.TotalDistanceRank,textCountingCurve, 0.5f));
			StartCoroutine(textCounting.StartAnim(recordRank,lastRecordRank, PlayerPrefsAdapter.RecordDistanceRank,textCountingCurve, 0.5f));
			
			lastRecordRank = PlayerPrefsAdapter.RecordDistanceRank;
			lastTotalDistanceRank = PlayerPrefsAdapter.TotalDistanceRank;
		}
		else
		{
			recordRank.text = PlayerPrefsAdapter.RecordDistanceRank.ToString();
			totalDistanceRank.text = PlayerPrefsAdapter.TotalDistanceRank.ToString();
		}
	}
}
