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
    /// Only the setting of the platform the game runs on stays active; the other hides the object when enabled.
    /// </summary>
    private void OnEnable()
    {
        gameObject.SetActive(platform == (Application.platform == RuntimePlatform.IPhonePlayer ? Platform.IOS : Platform.Android));
    }
}
