// Stand-in for the player's Java class com.unity3d.player.UnityPlayer: its static currentActivity.
using UnityEngine;

namespace Device
{
    public static class UnityPlayer
    {
        public const string ClassName = "com.unity3d.player.UnityPlayer";

        // Stands for the running activity; the plug-ins only receive it and nothing calls it.
        private static readonly AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");

        internal static object Handle(string member, object[] args)
        {
            return member == "currentActivity" ? currentActivity : null;
        }
    }
}
