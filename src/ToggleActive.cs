using UnityEngine;

/// <summary>
/// for setting attribute in animator events
/// </summary>
public class ToggleActive : MonoBehaviour
{
    [SerializeField]
    GameObject target;

    public void Toggle()
    {
        // Uses activeSelf, so it flips the object's own flag even while a parent is inactive.
        target.SetActive(!target.activeSelf);
    }
}
