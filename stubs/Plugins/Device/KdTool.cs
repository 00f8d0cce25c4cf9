// Stand-in for the phone's ad layer com.kdivs.KdTool: a video is watched at once and rewarded by SendMessage; an interstitial shows nothing.
using UnityEngine;

namespace Device
{
    public static class KdTool
    {
        public const string ClassName = "com.kdivs.KdTool";

        internal static object Handle(string member, object[] args)
        {
            // showKds(kind, placement[, "object,method,argument"]): the real layer calls back through UnitySendMessage.
            if (member == "showKds" && (string)args[0] == "video" && args.Length > 2)
            {
                string[] callback = ((string)args[2]).Split(new[] { ',' }, 3);
                GameObject target = GameObject.Find(callback[0]);
                if (target == null) Debug.LogWarning("KdTool: no object named " + callback[0] + " for the video reward");
                else target.transform.SendMessage(callback[1], callback.Length > 2 ? callback[2] : "");
            }
            return null;
        }
    }
}
