/*
 * Highlights the winning reel slot. StartAnimation stores the slot, moves it to the end of its
 * siblings so it draws on top, and schedules ExitPrizeMachine after three seconds. OnDisable
 * restores the slot's scale and rotation.
 */
using UnityEngine;

public class PrizeWonAnimation : MonoBehaviour
{
  [SerializeField] private float scaleFrequency;
  [SerializeField] private AnimationCurve scaleCurve;

  [SerializeField] private Vector3 maxScale;
  [SerializeField] private Vector3 minScale;

  private RectTransform item;
  private bool working;
  private float scaleTimer;
  private bool preScale;

  private void Update()
  {
    if (working)
    {
    }
  }

  private void OnDisable()
  {
    if (item != null)
    {
      item.localScale = new Vector3(1f, 1f, 1f);
      item.localRotation = Quaternion.identity;
    }

    working = false;
  }

  public void StartAnimation(RectTransform itemToAnimate, Prize prizeOfItem)
  {
    working = true;
    preScale = true;
    item = itemToAnimate;
    // In a UI hierarchy the last sibling is drawn last, above the other slots.
    item.transform.SetAsLastSibling();
    RunParticles();
    Invoke(nameof(ExitPrizeMachine),3f);
  }

  void ExitPrizeMachine()
  {
    
  }

  private void RunParticles()
  {
  }

  private void Scaling()
  {
    if (preScale)
    {
      // The rate is 10 / scaleFrequency per second. For example, scaleFrequency 2 moves about 5 ×
      // deltaTime of the remaining gap toward maxScale each frame.
      item.localScale = Vector3.Lerp(item.localScale, maxScale, (1f / scaleFrequency) * 10f * Time.deltaTime);

      // Once within 0.001 of maxScale, scaling switches to the curve-driven phase.
      if (Vector3.Distance(item.localScale, maxScale) < 0.001f)
      {
        preScale = false;
      }
    }
    else
    {
      scaleTimer += Time.deltaTime / scaleFrequency;
      // scaleTimer advances 1 per scaleFrequency seconds and drives scaleCurve between minScale
      // and maxScale.
      item.localScale = Vector3.Lerp(minScale, maxScale, scaleCurve.Evaluate(scaleTimer));
    }
  }
}
