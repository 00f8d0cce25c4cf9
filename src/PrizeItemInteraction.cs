/*
 * Holds the image references that PrizeMachine restyles for each reel slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeItemInteraction : MonoBehaviour
{
  public RectTransform bounds;
  public Image iconImage;
  public Image nameImage;
  public Image bgImage;
}
