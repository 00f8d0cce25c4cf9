/*
 * Swaps between the shop panel and the prize machine behind a full-screen fade. bgImage fades to
 * opaque, the two objects are toggled while it hides them, then it fades back. A click starts the
 * switch only when the player can afford a new character, and the prize machine's end callback
 * switches back and saves. The working flag marks a running transition, keeps the back button
 * disabled meanwhile and feeds IsFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// This component switch store panel and prize machine.
/// </summary>
public class StorePrizeSwitcher : FinishableAnimation
{
	public GameObject giftingTutorialObject;
	public PrizeMachine prizeMachine;
	public GameObject prizeMachineObject;
	public GameObject shopObject;
	public Image bgImage;
	public Button backButton;
	public ShopArrowsTip tutorial;
	bool working;
	bool offToOn = true;
	string wasEverRunnedKey = "PRIZE_MACHINE_WAS_EVER_RUNNED";
		
	/// <summary>
	/// Stored in PlayerPrefs as the bool.ToString text "True" or "False", which bool.Parse reads
	/// back without regard to case; a missing key reads as "false".
	/// </summary>
	public bool wasEverRunned
	{
		get { return bool.Parse(PlayerPrefs.GetString(wasEverRunnedKey, "false")); }
		set { PlayerPrefs.SetString(wasEverRunnedKey, value.ToString()); }
	}

	void OnEnable()
	{
		CommonMethods.SetAlphaToImage(bgImage, 0);
		working = false;
		backButton.enabled = true;
	}
	
	public void OnPrizeMachineClicked()
	{
		int price = Singleton<CoinsManager>.Instance.NewCharacterCost;
		
		if (PlayerPrefsAdapter.TotalCoins < price)
		{
			return;
		}
		
		// Only the first run ever hides the arrow tutorial and reports the coin total to
		// analytics.
		if(!wasEverRunned)
		{
			if(tutorial != null)
			{
				tutorial.Deactivate();
			}

			Singleton<GAHelper>.Instance.ReportFirstRunPrizeMachine(PlayerPrefsAdapter.TotalCoins);
			wasEverRunned = true;
		}

		StartTransition();
		// ChangeStates reads offToOn only after the fade-in has run its frames, so setting it
		// after StartTransition still applies.
		offToOn = true;
		backButton.enabled = false;
		BlockGiftingTutorial();
	}

	void BlockGiftingTutorial()
	{
		if(giftingTutorialObject != null)
		{
			GiftingTutorial tutorial = giftingTutorialObject.GetComponent<GiftingTutorial>();
			tutorial.Block();
		}
	}

	public void OnPrizeMachineEnded()
	{
		StartTransition();
		offToOn = false;
		Singleton<SaveLoadManager>.Instance.Save();
	}
	
	void StartTransition()
	{
		// Stopping all coroutines also ends the nested fades, so a new transition never runs
		// alongside an old one.
		if(working)
		{
			StopAllCoroutines();
		}
		
		working = true;
		StartCoroutine(PrizeMachineTransition());
	}
	
	IEnumerator PrizeMachineTransition()
	{
		yield return StartCoroutine(FadeIn(bgImage));
		ChangeStates();
		yield return StartCoroutine(FadeOut(bgImage));
		working = false;
		backButton.enabled = true;
	}
	
	void ChangeStates()
	{
		if(offToOn)
		{
			prizeMachineObject.SetActive(true);
			prizeMachine.StartPrizeMachine();
			shopObject.SetActive(false);
		}
		else
		{
			prizeMachineObject.SetActive(false);
			shopObject.SetActive(true);
		}
	}
	
	IEnumerator FadeIn(Image image)
	{
		while (Mathf.Abs(image.color.a - 1f) > 0.001f)
		{
			// Each frame, alpha moves a 10*deltaTime share of the remaining gap. At 60 fps that
			// share is about 0.17, so alpha goes 0, 0.17, 0.31 and onward until it is within 0.001
			// of 1.
			float alpha = Mathf.Lerp(image.color.a, 1f, 10f * Time.deltaTime);
			CommonMethods.SetAlphaToImage(bgImage, alpha);
			yield return null;
		}
	}
	
	IEnumerator FadeOut(Image image)
	{
		// Tracks its own progress from 0 and writes 1 - alpha, so the fade-out always starts from
		// full opacity, whatever the image currently shows.
		float alpha = 0f;
		
		while (Mathf.Abs(image.color.a - 0) > 0.001f)
		{
			alpha = Mathf.Lerp(alpha, 1f, 10f * Time.deltaTime);
			float newAlpha = 1f - alpha;
			CommonMethods.SetAlphaToImage(bgImage, newAlpha);
			yield return null;
		}
	}
	
	public override bool IsFinished ()
	{
		return !working;
	}
}
