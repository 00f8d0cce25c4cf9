/*
 * Starts every CanvasAnimationBase on the continue button 1.2 s after enabling; disabling cancels
 * a pending start so it can't fire while hidden.
 */
using UnityEngine;

public class OffersScreenAnimation : MonoBehaviour
{
    [SerializeField]
    private CanvasAnimationBase continueButton;

	private void OnEnable()
	{
        Invoke(nameof(AnimScreen), 1.2f);
	}

    private void OnDisable()
    {
        CancelInvoke(nameof(AnimScreen));
    }

    void AnimScreen()
    {
        CanvasAnimationBase[] scripts = continueButton.GetComponents<CanvasAnimationBase>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].StartAnim();
        }
    }

    
}
