/*
 * When enabled, waits delay seconds and then sets every listed object to turnOn. When disabled,
 * cancels that wait and immediately sets them to the opposite state.
 */
using System.Collections;
using UnityEngine;

public class TurnOnOffObjectWithDelay : MonoBehaviour
{
    public GameObject[] objects;
    public bool turnOn = true;
    public float delay = 1f;

    void OnEnable()
    {
        StartCoroutine(StartWithDelay());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        SetItemsActive(!turnOn);
    }

    private IEnumerator StartWithDelay()
    {
        yield return new WaitForSeconds(delay);
        SetItemsActive(turnOn);
    }

	private void SetItemsActive(bool active)
    {
        foreach (var item in objects)
        {
            // Null entries in objects are skipped instead of throwing.
            if (item != null)
            {
                item.SetActive(active);
            }
        }
    }
}
