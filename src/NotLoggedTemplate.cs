/*
 * Shows the player's record and total distance from PlayerPrefsAdapter, counting the text up from
 * the last shown value on Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotLoggedTemplate : MonoBehaviour, RefreshAble {

	[SerializeField]
	protected AnimationCurve textCountingCurve;
	public Text recordDistance;
	public Text totalDistance;

	private int lastRecord;
	private int lastTotalDistance;

	protected CommonCoroutineMethods.TextCounting textCounting;
	
	protected void Awake () {
		lastRecord = PlayerPrefsAdapter.RecordDistance;
		lastTotalDistance = PlayerPrefsAdapter.TotalDistance;
		textCounting = GetComponent<CommonCoroutineMethods.TextCounting>();
	}
	
	public virtual void Refresh () {
		// Coroutines cannot run on an inactive object, so an inactive one sets the text directly
		// and keeps its last values; the next active refresh then animates from those older
		// values.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(textCounting.StartAnim(totalDistance,lastTotalDistance,PlayerPrefsAdapter.TotalDistance,textCountingCurve, 0.5f));
			StartCoroutine(textCounting.StartAnim(recordDistance,lastRecord, PlayerPrefsAdapter.RecordDistance,textCountingCurve,0.5f));
			
			lastRecord = PlayerPrefsAdapter.RecordDistance;
			lastTotalDistance = PlayerPrefsAdapter.TotalDistance;
		}
		else
		{
			totalDistance.text = PlayerPrefsAdapter.TotalDistance.ToString();
			recordDistance.text = PlayerPrefsAdapter.RecordDistance.ToString();
		}
	}
}
