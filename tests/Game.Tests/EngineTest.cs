using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own data folder and reads the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(DataFolder);
        Headless.DataPath = DataFolder;
        Restart();
        Headless.Output = Log.Add;
    }

    /// <summary>Ends this run of the game and starts the world again on the same data folder.</summary>
    protected void Restart()
    {
        Headless.Reset();
        ResetGameStatics();
    }

    private static List<(FieldInfo field, object value)> initialStatics;

    /// <summary>
    /// A new process starts the game's static fields afresh; in one process each test sets them back to the values
    /// they had before the first test ran (collections copied; static readonly fields are left as they are).
    /// </summary>
    private static void ResetGameStatics()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (initialStatics == null)
        {
            initialStatics = new List<(FieldInfo, object)>();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    initialStatics.Add((field, Copy(field.GetValue(null))));
            }
        }
        foreach (var (field, value) in initialStatics) field.SetValue(null, Copy(value));
    }

    private static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        return value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
    }

    /// <summary>The screen's lines, and the first exceptions logged.</summary>
    protected string Screen { get { return string.Join("\n", Headless.ScreenLines()) + "\n" + string.Join(" | ", Log.Where(l => l.Contains("xception")).Take(3)); } }

    private int finger;

    /// <summary>A finger down on that half of the screen for one frame, then up, then the frames after it.</summary>
    protected void Tap(bool left, int framesAfter = 14)
    {
        var position = new Vector2(left ? 200 : 880, 960);
        Headless.SetMousePosition(position);
        Headless.SetTouches(new Touch { fingerId = ++finger, phase = TouchPhase.Began, position = position });
        Headless.Frame();
        Headless.SetTouches(new Touch { fingerId = finger, phase = TouchPhase.Ended, position = position });
        Headless.Frames(framesAfter);
    }

    protected static AvatarStoreInfo Info(AvatarDefinitions.AvatarEnum avatar)
    {
        return Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatar);
    }

    public void Dispose()
    {
        Headless.Reset();
        Headless.Output = Console.WriteLine;
        Headless.DataPath = null;
        Headless.SceneBuilder = null;
        Headless.RedirectHost = null;
        Headless.DebugBuild = false;
        Directory.Delete(DataFolder, true);
    }
}
