/*
 * Coroutines that animate UI counters: each frame they sample an AnimationCurve at elapsed time
 * over duration, apply the result, then set the exact target after the loop. FillImage drives an
 * Image's fillAmount, and TextCounting drives a Text's integer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CommonCoroutineMethods
{
	public class FillImage : MonoBehaviour
	{
		public IEnumerator StartAnim(Image image, float from, float to, float maxFillValue, AnimationCurve fillingCurve, float fillingDuration)
		{
			float timer = 0;
			float difference = to - from;
			// Fill change per unit of curve progress; from 0 to 50 with maxFillValue 100 gives
			// 0.5.
			float perImageFilling = difference / maxFillValue;

			float imageFillStart = image.fillAmount;

			float animatedFill = 0f;
			float fillRatio = 0f;

			int animatedValue = 0;

			bool isCounting = true;
			bool isActive = false;
			// When going from above the maximum to below it, filling waits until the counted value
			// reaches the maximum, then resumes measured from that point in the curve.
			if (from > maxFillValue && from + difference < maxFillValue)
			{
				isActive = true;
			}

			if (to >= maxFillValue && from >= maxFillValue)
			{
				isCounting = false;
			}

			while (timer <= fillingDuration)
			{
				float timerValue = timer / fillingDuration;
				fillRatio = fillingCurve.Evaluate(timerValue);

				animatedValue = (int)(fillRatio * difference + from);

				if (!isActive && isCounting)
				{
					image.fillAmount = imageFillStart + (fillRatio - animatedFill) * perImageFilling;
				}
				else if (animatedValue <= maxFillValue)
				{
					animatedFill = fillRatio + 0.2f;
					isActive = false;
				}

				timer += Time.deltaTime;

				yield return null;
			}

			if (isCounting || difference > 0)
			{
				// Final fill is the target clamped to 0..maxFillValue as a fraction, so 150 of 100
				// gives 1.
				image.fillAmount = Mathf.Clamp(to, 0, maxFillValue) / maxFillValue;
			}
		}
	}

	public class TextCounting : MonoBehaviour
	{
		public IEnumerator StartAnim(Text text, int from, int to, AnimationCurve animationCurve, float duration, string preString = "")
		{
			float timer = 0;
			float difference = to - from;

			float animatedFill = 0f;
			int animatedValue = 0;

			while (timer <= duration)
			{
				float timerValue = timer / duration;
				animatedFill = animationCurve.Evaluate(timerValue);

				animatedValue = (int)(animatedFill * difference + from);
				text.text = preString + animatedValue.ToString();

				timer += Time.deltaTime;

				yield return null;
			}

			text.text = preString + to.ToString();
		}
	}
}
