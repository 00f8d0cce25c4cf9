/*
 * While enabled, and only if changeByTime is set, steps the particle system's start color through
 * colors once, holding each for timeSpan seconds. Disabling stops the sequence, and enabling it
 * again starts over from the first color.
 */
using System.Collections;
using UnityEngine;

public class ParticleColorChanger : MonoBehaviour {
    public Color[] colors;
    public bool changeByTime = true;
    public float timeSpan = 0.5f;

    private void OnEnable()
    {
        if (changeByTime)
            StartCoroutine(ChangeColorByTime());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ChangeColorByTime()
    {
        for (int i = 0; i < colors.Length; i++)
        {
            Color chosenColor = colors[i];
            GetComponent<ParticleSystem>().startColor = chosenColor;
            yield return new WaitForSeconds(timeSpan);
        }
    }
}
