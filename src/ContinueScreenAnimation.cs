/*
 * Each time the object is enabled, a coroutine starts the CanvasAnimationBase components of four
 * panels in a staggered order: the background after 0.1 s, the ad option 0.5 s later, then the
 * coin purchase and cancel options 0.15 s apart.
 */
using System.Collections;
using UnityEngine;

public class ContinueScreenAnimation : MonoBehaviour
{
    [SerializeField]
    private CanvasAnimationBase BG;
    [SerializeField]
    private CanvasAnimationBase Cancel;
    [SerializeField]
    private CanvasAnimationBase BuyForCoins;
    [SerializeField]
    private CanvasAnimationBase Ad;

	private void OnEnable()
	{
        StartCoroutine(AnimScreen());
	}

    IEnumerator AnimScreen()
    {
        yield return new WaitForSeconds(0.1f);

        // GetComponents collects every CanvasAnimationBase on the background's GameObject, not
        // just the referenced one, so stacked animations start together.
        CanvasAnimationBase[] scripts = BG.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }

        yield return new WaitForSeconds(0.5f);

        scripts = Ad.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }

        yield return new WaitForSeconds(0.15f);

        scripts = BuyForCoins.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }

        yield return new WaitForSeconds(0.15f);

        scripts = Cancel.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }

        yield return new WaitForSeconds(0.15f);
    }
}
