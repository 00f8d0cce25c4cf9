/*
 * Makes the Image on this object alternate endlessly between two colours, holding firstColor for
 * firstColorTime seconds and then secondColor for secondColorTime seconds, starting a new loop on
 * each enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkingImage : MonoBehaviour
{
    private Image image;

    public float firstColorTime = 0.5f;
    public float secondColorTime = 0.2f;
    public Color firstColor = Color.white;
    public Color secondColor = Color.red;

    private void OnEnable()
    {
        // The Image is fetched on every enable, so the object must carry one.
        image = GetComponent<Image>();
        StartCoroutine(Blinking());
    }

    private IEnumerator Blinking()
    {
        while (true)
        {
            image.color = firstColor;
            yield return new WaitForSeconds(firstColorTime);
            image.color = secondColor;
            yield return new WaitForSeconds(secondColorTime);
        }
    }
}
