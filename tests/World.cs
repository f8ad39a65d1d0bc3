using System;
using UnityEngine;
using Xunit;

// The engine is one world: tests run one at a time, each in a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
    }

    protected static bool Logged(string text)
    {
        return Debug.Logs.Exists(l => l.Contains(text));
    }
}
