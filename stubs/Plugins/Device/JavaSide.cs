// Stand-in for the phone's Java side: registers the device stand-ins that answer AndroidJavaClass/AndroidJavaObject calls.
using UnityEngine;

namespace Device
{
    /// <summary>
    /// The host and the tests call Register() once at start, before any scene is built; the engine keeps the
    /// handlers across Headless.Reset.
    /// </summary>
    public static class JavaSide
    {
        public static void Register()
        {
            Headless.RegisterJavaClass(UnityPlayer.ClassName, UnityPlayer.Handle);
            Headless.RegisterJavaClass(TagManagerPlugin.ClassName, TagManagerPlugin.Handle);
            Headless.RegisterJavaClass(KdTool.ClassName, KdTool.Handle);
        }
    }
}
