/*
 * On each enable, starts every CanvasAnimationBase on the icon's object after 0.1 s, then those on
 * the rate-me object 0.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RateMeAnimation : MonoBehaviour
{
    [SerializeField]
    private CanvasAnimationBase Icon;
    [SerializeField]
    private CanvasAnimationBase RateMe;


    private void OnEnable()
	{
        StartCoroutine(AnimScreen());
    }

    IEnumerator AnimScreen()
    {
        yield return new WaitForSeconds(0.1f);

        // GetComponents picks up all animation scripts on that GameObject, so several effects run
        // together.
        CanvasAnimationBase[] scripts = Icon.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }

        yield return new WaitForSeconds(0.5f);

        scripts = RateMe.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }
    }
}
