// The start: builds the scene, runs the frames at real time (50 a second) and takes typed commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the headless game from a console. Main stores the options in the Headless settings, loads
/// the first scene and starts a background thread that queues each input line. The main loop then
/// runs fixed 0.02-second frames, takes a command only when no wait is pending, and sleeps so the
/// frames keep pace with the wall clock. Tap and Lift share the lifting touch: Tap sends it as
/// begun, and Lift, called after the next frame, sends it as ended. The loop ends on a quit
/// request, a quit command, or at end of input once no wait remains.
/// </summary>
public static class Program
{
    private const float FrameTime = 0.02f;
    private static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    private static int nextFinger;
    private static Touch? lifting;

    public static int Main(string[] args)
    {
        // With the invariant culture, float.Parse reads "0.5" the same way on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string data = Option(args, "--data") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-game");
        Directory.CreateDirectory(data);
        Headless.DataPath = Path.GetFullPath(data);
        Headless.RedirectHost = Option(args, "--web");
        PhotonNetwork.ServerAddress = Option(args, "--photon") ?? PhotonNetwork.ServerAddress;
        GooglePlayConnection.AccountSetting = Option(args, "--account");
        TVAppController.IsTVSetting = args.Contains("--tv");
        Headless.DebugBuild = args.Contains("--debug");
        GameScene.LoadFirstScene();

        // Console.ReadLine blocks, so reading runs on its own thread. CompleteAdding at end of
        // input lets the loop stop once the queue is empty.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        long frame = 0;
        int waitFrames = 0;
        while (!Headless.QuitRequested)
        {
            // A new command is taken only when no wait remains; otherwise the frame uses up one
            // frame of the wait. At most one command is run per frame.
            if (waitFrames == 0)
            {
                if (commands.IsCompleted) break;
                // TryTake does not block, so the frame still runs when nothing has been typed.
                if (commands.TryTake(out string command) && !Run(command, ref waitFrames)) break;
            }
            else waitFrames--;
            Headless.Frame(FrameTime);
            Lift();
            frame++;
            // This compares the planned time of the frames run so far with the real time. After 50
            // frames the plan is 1000 ms; at 980 ms elapsed it sleeps 20 ms. When the loop is
            // behind it doesn't sleep, and frames run back to back until it catches up.
            long ahead = (long)(frame * FrameTime * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
        Headless.ApplicationQuit();
        return 0;
    }

    /// <summary>Runs one typed command; false ends the game.</summary>
    private static bool Run(string line, ref int waitFrames)
    {
        int hash = line.IndexOf('#');
        // Text after '#' is ignored. The line splits into at most three words, so the third word
        // keeps its spaces (the text given to "type").
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "frames": waitFrames = int.Parse(words[1]); break;
            // "wait 1.5" becomes 1.5 / 0.02 = 75 frames.
            case "wait": waitFrames = (int)Math.Round(float.Parse(words[1]) / FrameTime); break;
            // Any word other than "left" taps three quarters of the way across.
            case "tap": Tap(words[1] == "left" ? 0.25f : 0.75f); break;
            case "click": Headless.Click(string.Join(" ", words.Skip(1))); break;
            case "type": Headless.SetInputText(words[1], words.Length > 2 ? words[2] : ""); break;
            case "drag": Drag(Name(line), float.Parse(Last(line))); break;
            case "key": Headless.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
            case "pause": Headless.ApplicationPause(true); break;
            case "resume": Headless.ApplicationPause(false); break;
            case "focus": Headless.ApplicationFocus(words[1] == "on"); break;
            case "button": Headless.SetButton(Name(line), Last(line) == "on"); break;
            case "axis": Headless.SetAxis(Name(line), float.Parse(Last(line))); break;
            // A line is marked "> " when its text before ": " ends with "] " and the name of the
            // focused element.
            case "screen": string focus = MenuNavigation.NavigationController.Instance?.CurrentElement?.name; foreach (string shown in Headless.ScreenLines()) Console.WriteLine((shown.Split(": ")[0].EndsWith("] " + focus) ? "> " : "  ") + shown); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    /// <summary>The words between the command and its last word ("button joystick 1 button 0 on").</summary>
    private static string Name(string line)
    {
        string[] all = line.Trim().Split(' ');
        // "button joystick 1 button 0 on" gives "joystick 1 button 0".
        return string.Join(" ", all.Skip(1).Take(all.Length - 2));
    }

    private static string Last(string line) { return line.Trim().Split(' ').Last(); }

    private static string Option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // Null when the option is absent or is the last argument, with no value after it.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    /// <summary>
    /// A finger pressed on the active object of that name, dragged up (a negative distance: down) that many pixels and
    /// lifted, as the event system passes it on: potential drag, down, begin drag, drag, up, end drag.
    /// </summary>
    public static bool Drag(string objectName, float up)
    {
        // Takes the last active object with that name that has a drag handler.
        GameObject target = Headless.Objects.LastOrDefault(go => go.name == objectName && go.activeInHierarchy && go.GetComponents<IDragHandler>().Any());
        if (target == null)
        {
            UnityEngine.Debug.LogWarning("Drag: no active draggable object named '" + objectName + "'");
            return false;
        }
        Vector3 start = Input.mousePosition;
        var data = new PointerEventData(EventSystem.current) { position = start, delta = new Vector2(0f, up) };
        ExecuteEvents.Execute(target, data, ExecuteEvents.initializePotentialDrag);
        ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
        // The begin, drag and end-drag calls go straight to the filtered handlers, while pointer
        // down and up go through ExecuteEvents.
        foreach (IBeginDragHandler handler in Handlers<IBeginDragHandler>(target)) handler.OnBeginDrag(data);
        foreach (IDragHandler handler in Handlers<IDragHandler>(target)) handler.OnDrag(data);
        // The mouse sits at the end point when the pointer is lifted, then goes back to the start.
        Headless.SetMousePosition(start + new Vector3(0f, up, 0f));
        ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
        foreach (IEndDragHandler handler in Handlers<IEndDragHandler>(target)) handler.OnEndDrag(data);
        Headless.SetMousePosition(start);
        return true;
    }

    private static T[] Handlers<T>(GameObject target)
    {
        // Components that aren't Behaviours are always kept; Behaviours are kept only when active
        // and enabled.
        return target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
    }

    /// <summary>A finger down on that part of the screen's width for one frame, lifted the next.</summary>
    private static void Tap(float across)
    {
        var position = new Vector2(Headless.ScreenWidth * across, Headless.ScreenHeight / 2f);
        Headless.SetMousePosition(position);
        // Each tap gets a new finger id.
        var touch = new Touch { fingerId = nextFinger++, phase = TouchPhase.Began, position = position };
        Headless.SetTouches(touch);
        lifting = touch;
    }

    private static void Lift()
    {
        if (lifting == null) return;
        Touch touch = lifting.Value;
        touch.phase = TouchPhase.Ended;
        Headless.SetTouches(touch);
        lifting = null;
    }
}
