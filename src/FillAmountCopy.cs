/*
 * Mirrors another Image's fillAmount onto the Image on this GameObject every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillAmountCopy : MonoBehaviour 
{
    [SerializeField] private Image imageToCopy;

    private Image image;

    private void Start()
    {
        // An Image must exist on this object, and Update depends on Start having cached it.
        image = GetComponent<Image>();
    }

    private void Update()
    {
        image.fillAmount = imageToCopy.fillAmount;
    }
}
