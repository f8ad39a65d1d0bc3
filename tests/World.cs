using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one world: tests run one at a time, each in a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        Fresh();
    }

    public void Dispose()
    {
        Fresh();
    }

    // A fresh world, with the game's two plain singletons made anew on their next use.
    protected static void Fresh()
    {
        Host.Reset();
        foreach (Type t in new[] { typeof(SingletonNormal<GameData>), typeof(SingletonNormal<SceneMgr>) })
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static bool Logged(string text)
    {
        return Debug.Logs.Exists(l => l.Contains(text));
    }
}
