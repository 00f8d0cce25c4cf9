// Stand-in for Stan's Assets Android native: TV detection from a host setting, the package check (nothing is
// installed) and the share intent (logged).
using System;
using UnityEngine;

public class TVAppController : SA.Common.Pattern.Singleton<TVAppController>
{
    /// <summary>Host setting: whether the device is a TV. A phone by default.</summary>
    public static bool IsTVSetting;

    public static event Action DeviceTypeChecked = delegate { };

    /// <summary>False until the check has answered.</summary>
    public bool IsRuningOnTVDevice { get; private set; }

    public void CheckForATVDevice()
    {
        NativeCallbacks.Post(() =>
        {
            IsRuningOnTVDevice = IsTVSetting;
            DeviceTypeChecked();
        });
    }
}

public class AN_PackageCheckResult
{
    public string packageName { get; private set; }
    public bool IsSucceeded { get; private set; }

    internal AN_PackageCheckResult(string packageName, bool isSucceeded)
    {
        this.packageName = packageName;
        IsSucceeded = isSucceeded;
    }
}

public class AndroidNativeUtility : SA.Common.Pattern.Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult = delegate { };

    /// <summary>Answers that the package is not installed.</summary>
    public void CheckIsPackageInstalled(string packageName)
    {
        NativeCallbacks.Post(() => OnPackageCheckResult(new AN_PackageCheckResult(packageName, false)));
    }
}

public static class AndroidSocialGate
{
    /// <summary>Logs the text the share sheet would offer.</summary>
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Debug.Log("Share intent \"" + caption + "\": " + message);
    }
}
