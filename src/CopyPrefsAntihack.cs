using UnityEngine;

/// <summary>
/// Both methods are empty, so this component does nothing at runtime.
/// </summary>
public class CopyPrefsAntihack : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void playerConflict()
    {
    }
}
