/*
 * On the first run only, asks the Android native utility whether each listed package is installed
 * and handles the results as they arrive. The PlayerPrefs flag is set right after the requests go
 * out, before any result comes back, so later launches skip the check.
 */
using UnityEngine;

public class InstalledAppsReporter : MonoBehaviour
{
    public string[] appPackages;

    bool anyAppInstalled = false;
    string prefsKey = "INSTALLED_APPS_REPORTER_WAS_RUNNED";

    int amountToCheck = 999999;

    private void Awake()
    {
        if (!PlayerPrefs.HasKey(prefsKey))
        {
            amountToCheck = appPackages.Length;

            AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
            foreach (var package in appPackages)
            {
                AndroidNativeUtility.Instance.CheckIsPackageInstalled(package);
            }

            PlayerPrefs.SetInt(prefsKey, 1);

        }
    }

    private void OnDestroy()
    {
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
    }

    void OnPackageCheckResult(AN_PackageCheckResult res)
    {
        if (res.IsSucceeded)
        {
            Report(res.packageName);
        }

        amountToCheck--;

        anyAppInstalled |= res.IsSucceeded;
    }

    void Report(string packageName)
    {
        var gaName = TrimStart(packageName, "com.telrenex.");

    }

    /// <summary>
    /// Removes toTrim only when value begins with it: 'ab.cd' with 'ab.' gives 'cd', while 'cd'
    /// stays 'cd'.
    /// </summary>
    string TrimStart(string value, string toTrim)
    {
        if (value.StartsWith(toTrim))
        {
            var index = toTrim.Length;
            return value.Substring(index);
        }

        return value;
    }
}
