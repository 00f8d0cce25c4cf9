// Stand-in for the ad library's callbacks: raised around a rewarded video, with its placement.
using System;

namespace SeltaTec
{
    public static class AdsCallback
    {
        public static Action<string> VideoAdOpened = delegate { };
        public static Action<string> VideoAdClosed = delegate { };
    }
}
