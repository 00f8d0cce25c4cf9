using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown before a multiplayer race: the label shows countFrom, ..., 1, one number per
/// step, then hides. GetRunTime is its whole length, which the caller waits out.
/// </summary>
public class CountingDown : MonoBehaviour
{
    [SerializeField] private Text counterText;
    [SerializeField] private int countFrom = 3;
    [SerializeField] private float stepTime = 1f;

    public void Run()
    {
        StopAllCoroutines();
        StartCoroutine(Count());
    }

    /// <summary>
    /// In seconds: 3 steps of 1 s give 3.
    /// </summary>
    public float GetRunTime()
    {
        return countFrom * stepTime;
    }

    private IEnumerator Count()
    {
        counterText.gameObject.SetActive(true);
        for (int i = countFrom; i > 0; i--)
        {
            counterText.text = i.ToString();
            yield return new WaitForSeconds(stepTime);
        }
        counterText.gameObject.SetActive(false);
    }
}
