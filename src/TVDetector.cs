/*
 * Detects once at startup whether the game runs on a TV device and publishes the answer. Start
 * subscribes to TVAppController's check event before asking for the check. The handler
 * unsubscribes, stores the result in GlobalSettings.IsTV, sets WasChecked and raises OnTVCheck.
 */
using System;
using UnityEngine;
using SA.Common.Pattern;

public class TVDetector : MonoBehaviour
{
    [SerializeField]
    private bool simulateTVInEditor;

    /// <summary>
    /// False from Start until the check reports, so readers can tell whether GlobalSettings.IsTV
    /// has been set yet.
    /// </summary>
    public static bool WasChecked { get; private set; }
    
    private void Start()
    {
        // Subscribing before calling CheckForATVDevice means the answer is caught even if it
        // arrives during that call.
        TVAppController.DeviceTypeChecked += OnDeviceTypeChecked;
        WasChecked = false;
        SA.Common.Pattern.Singleton<TVAppController>.Instance.CheckForATVDevice();
    }

    private void OnDeviceTypeChecked()
    {
        // Unsubscribes first, so each Start handles only one report.
        TVAppController.DeviceTypeChecked -= OnDeviceTypeChecked;
        GlobalSettings.IsTV = SA.Common.Pattern.Singleton<TVAppController>.Instance.IsRuningOnTVDevice;
        WasChecked = true;
        OnTVCheck(SA.Common.Pattern.Singleton<TVAppController>.Instance.IsRuningOnTVDevice);
    }


    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no subscribers.
    /// </summary>
    public static Action<bool> OnTVCheck = delegate { };
}
