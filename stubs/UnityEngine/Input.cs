// Stand-in for Unity's Input: touches, mouse position, keys, axes, buttons and joystick names, all fed by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static int touchFrame;
        internal static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();
        internal static string[] joysticks = new string[0];

        public static Vector3 mousePosition { get; internal set; }

        // Touches show the phases the host gave during the first frame after it set them; later frames see
        // Began/Moved as Stationary and no longer see Ended/Canceled touches.
        public static Touch[] touches
        {
            get
            {
                if (Time.frameCount <= touchFrame + 1) return (Touch[])touchList.Clone();
                return touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    .Select(t => new Touch { fingerId = t.fingerId, phase = TouchPhase.Stationary, position = t.position }).ToArray();
            }
        }

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out int frame) && Time.frameCount == frame + 1; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.ContainsKey(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.TryGetValue(buttonName, out int frame) && Time.frameCount == frame + 1; }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
    }

    public static partial class Headless
    {
        /// <summary>The touches the next frames see, until changed (see Input.touches for phases).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touchList = (Touch[])(touches ?? new Touch[0]).Clone();
            Input.touchFrame = Time.frameCount;
        }

        /// <summary>GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { Input.keys[key] = Time.frameCount; }

        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

        /// <summary>Holds or releases a button; GetButtonDown is true during the first frame it is held.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            if (!held) Input.buttons.Remove(buttonName);
            else if (!Input.buttons.ContainsKey(buttonName)) Input.buttons[buttonName] = Time.frameCount;
        }

        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
        public static void SetJoystickNames(params string[] names) { Input.joysticks = (string[])(names ?? new string[0]).Clone(); }

        static partial void ResetInput()
        {
            Input.touchList = new Touch[0];
            Input.touchFrame = 0;
            Input.keys.Clear();
            Input.axes.Clear();
            Input.buttons.Clear();
            Input.joysticks = new string[0];
            Input.mousePosition = Vector3.zero;
        }
    }
}
