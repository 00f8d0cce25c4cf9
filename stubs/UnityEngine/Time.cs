// Stand-in for Unity's Time and Debug: a clock the player loop advances, and logging to the host.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta, unscaledFrameDelta;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledFrameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        private static double timeValue, unscaledTimeValue;
        public static float time { get { return (float)timeValue; } }
        public static float unscaledTime { get { return (float)unscaledTimeValue; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// The step is taken as given here, with no cap, unlike Unity, which limits deltaTime to
        /// Time.maximumDeltaTime (a third of a second by default).
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledFrameDelta = dt;
            frameDelta = dt * timeScale;
            timeValue += frameDelta;
            unscaledTimeValue += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            frameDelta = unscaledFrameDelta = levelLoadTime = 0f;
            timeValue = unscaledTimeValue = 0;
            frameCount = 0;
            timeScale = 1f;
            inFixedStep = false;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Headless.DebugBuild; } }
        public static void Log(object message) { Headless.Write(LogType.Log, message); }
        public static void LogWarning(object message) { Headless.Write(LogType.Warning, message); }
        public static void LogError(object message) { Headless.Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Headless.Write(LogType.Exception, exception); }
    }
}
