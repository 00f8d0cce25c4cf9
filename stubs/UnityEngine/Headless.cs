// Not Unity API: the host-facing side of the engine stand-in. The host (or a test) builds scenes, steps
// frames, raises application events and reads the log through this class.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Headless
    {
        /// <summary>Where every Debug line goes (the console by default).</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>A development build (Debug.isDebugBuild); a player's build is not one.</summary>
        public static bool DebugBuild;

        /// <summary>Builds the named scene when the code calls SceneManager.LoadScene.</summary>
        public static Action<string> SceneBuilder;

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Output?.Invoke(type == LogType.Log ? text : type + ": " + text);
        }

        public static void Frame(float deltaTime = 0.02f) { Loop.Frame(deltaTime); }

        public static void Frames(int count, float deltaTime = 0.02f)
        {
            for (int i = 0; i < count; i++) Loop.Frame(deltaTime);
        }

        public static void ApplicationPause(bool paused) { Loop.Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { Loop.Broadcast("OnApplicationFocus", focused); }
        public static void ApplicationQuit() { Loop.Broadcast("OnApplicationQuit", null); }

        /// <summary>Sets a field as the inspector would, private and inherited ones included.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Live GameObjects, in creation order.</summary>
        public static IList<GameObject> Objects { get { return Loop.objects.AsReadOnly(); } }

        /// <summary>Destroys the whole world and sets the clock, input and physics back, for the next test.</summary>
        public static void Reset()
        {
            Loop.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            ResetInput();
            ResetPhysics();
            ResetPlatform();
        }

        static partial void ResetInput();
        static partial void ResetPhysics();
        static partial void ResetPlatform();
    }
}
