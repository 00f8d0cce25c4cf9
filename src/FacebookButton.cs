/*
 * Holds a click handler that only prints a message, a TV check that destroys this object, and a
 * coroutine that switches between two templates.
 */
using SeltaTec;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookButton : MonoBehaviour
{
    TimeFromReboot timeFromReboot;

    [SerializeField]
    AdFacade adFacade;

    [SerializeField]
    GameObject blinkTemplate_1, blickTemplate_2;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        TVDetector.OnTVCheck -= DestroyIfTV;
    }

    void DestroyIfTV(bool isOnTV)
    {
        if (isOnTV) Destroy(gameObject);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Stopping a coroutine by name affects only a coroutine that was started with the same
        // string name.
        StopCoroutine("BlinkReleasedButton");
    }

    IEnumerator BlinkReleasedButton()
    {
        // In each cycle the first template shows for 0.6 s, then the second template shows for 0.2
        // s.
        while (true)
        {
            yield return new WaitForSeconds(0.6f);

            blinkTemplate_1.SetActive(false);
            blickTemplate_2.SetActive(true);

            yield return new WaitForSeconds(0.2f);

            blinkTemplate_1.SetActive(true);
            blickTemplate_2.SetActive(false);
        }
    }

    public void OnClick()
    {
        print("====>facebook按钮");
    }
}
