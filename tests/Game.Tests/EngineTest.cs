using System;
using System.Collections.Generic;
using System.IO;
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
        Headless.Reset();
        Headless.Output = Log.Add;
    }

    /// <summary>Ends this run of the game and starts the world again on the same data folder.</summary>
    protected void Restart()
    {
        Headless.Reset();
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
