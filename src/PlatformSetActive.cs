using UnityEngine;

public class PlatformSetActive : MonoBehaviour
{
    public enum Platform
    {
        Android,
        IOS
    }

    [SerializeField] private Platform platform;

    /// <summary>
    /// Only the Android setting stays active; any other choice hides the object when enabled.
    /// </summary>
    private void OnEnable()
    {
        gameObject.SetActive(platform == Platform.Android);
    }
}
