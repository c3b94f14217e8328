using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The scene and the engine's clock are static, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene with its own data folders.
public abstract class SceneTest : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "scripts-tests", Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Host.EchoLog = false;
        Host.Reset(Root);
    }

    public void Dispose()
    {
        Host.Reset(Root);
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    protected static bool Logged(string text)
    {
        return Host.Log.Exists(l => l.Value.Contains(text));
    }
}

// Receives the messages a test sends, in order.
public class Recorder : MonoBehaviour
{
    public readonly List<string> Got = new List<string>();
    void Ping(string param) { Got.Add("Ping:" + param); }
    void Pong() { Got.Add("Pong"); }
}
