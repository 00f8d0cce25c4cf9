using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    /// <summary>
    /// A new process starts the game's static fields afresh; in one process the next test re-runs their initializers
    /// (types with static readonly fields keep theirs, as code compiled against them may hold the old values).
    /// </summary>
    private static void ResetGameStatics()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters || type.TypeInitializer == null || type.GetFields(statics).Any(f => f.IsInitOnly)) continue;
            type.TypeInitializer.Invoke(null, null);
        }
    }

    protected static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Headless.SetField(component, field, value);
        go.SetActive(true);
        return component;
    }

    public void Dispose()
    {
        Headless.Reset();
        Headless.Output = Console.WriteLine;
        Headless.DataPath = null;
        Headless.SceneBuilder = null;
        Directory.Delete(DataFolder, true);
    }
}
