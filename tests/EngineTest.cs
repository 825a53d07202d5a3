using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh data folder for PlayerPrefs and the saves, and a clean engine
/// (no objects, time at zero, stand-ins cleared) before and after each test.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Engine.DataFolder, true); } catch (IOException) { }
    }
}
