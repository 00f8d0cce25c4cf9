using UnityEngine;

/// <summary>
/// Holds the menu's special buttons and shows one at a time. When the shown one has been used, the
/// next takes its place; a single button is shown again from fresh, which restarts its OnEnable
/// (a used FreeGiftButton shows its timer again).
/// </summary>
public class SpecialButtonActivator : MonoBehaviour
{
    [SerializeField] private GameObject[] buttons;

    private int current;

    public void ActivateButton()
    {
        current = (current + 1) % buttons.Length;

        // All off first, so the one that comes back is switched off and on again.
        foreach (GameObject button in buttons)
        {
            button.SetActive(false);
        }
        buttons[current].SetActive(true);
    }
}
