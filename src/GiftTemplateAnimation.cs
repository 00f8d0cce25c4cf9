/*
 * On each enable, starts every CanvasAnimationBase found on the icon objects after 0.1 s, and
 * those on the button object 0.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftTemplateAnimation : MonoBehaviour
{
    [SerializeField]
    private CanvasAnimationBase[] Icons;
    [SerializeField]
    private CanvasAnimationBase Button;

    private List<CanvasAnimationBase> iconsScripts;
    private List<CanvasAnimationBase> buttonScripts;

    private void Awake()
    {
        // Component lists are gathered once in Awake, so animations added to those objects later
        // aren't started.
        iconsScripts = new List<CanvasAnimationBase>();
        buttonScripts = new List<CanvasAnimationBase>();

        foreach (CanvasAnimationBase icon in Icons)
        {
            iconsScripts.AddRange(icon.GetComponents<CanvasAnimationBase>());
        }

        // Button is optional; without it only the icons animate.
        if (Button != null)
        {
            buttonScripts.AddRange(Button.GetComponents<CanvasAnimationBase>());
        }
    }

    private void OnEnable()
    {
        StartCoroutine(AnimScreen());
    }

    IEnumerator AnimScreen()
    {
        yield return new WaitForSeconds(0.1f);

        foreach (CanvasAnimationBase icon in iconsScripts)
        {
            icon.StartAnim();
        }

        yield return new WaitForSeconds(0.5f);

        foreach (CanvasAnimationBase button in buttonScripts)
        {
            button.StartAnim();
        }
    }
}
