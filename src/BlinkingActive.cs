/*
 * Blinks the target while this component is enabled. The target is hidden for inactiveTime
 * seconds, then shown for activeTime seconds, and the cycle repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkingActive : MonoBehaviour
{
    [SerializeField]
    private GameObject target;

    public float activeTime = 0.5f;
    public float inactiveTime = 0.2f;

    void OnEnable()
    {
        target.SetActive(true);

        StartCoroutine(Blinking());
    }

    private void OnDisable()
    {
        // Stopping the loop and reshowing the target means that disabling the component never
        // leaves the target hidden in the middle of a blink.
        StopAllCoroutines();
        target.SetActive(true);
    }

    IEnumerator Blinking()
    {
        while (true)
        {
            target.SetActive(false);
            yield return new WaitForSeconds(inactiveTime);
            target.SetActive(true);
            yield return new WaitForSeconds(activeTime);
        }
    }
}
