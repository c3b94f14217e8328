using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        Fresh();
    }

    public void Dispose()
    {
        Host.Reset(Root);
        Fresh();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    // The coroutine queue and the sensor wrappers keep static state, as in the app, with no call to
    // clear it: each test starts as the app does (nothing queued, the status re-read from the reset
    // device, the gyroscope's filter and drift at rest).
    static void Fresh()
    {
        foreach (string name in new[] { "ms_CoroutinesInQueue", "ms_CoroutinesRunning" }) ((IList)Static(typeof(Coroutines), name).GetValue(null)).Clear();
        ArtLocation.GetStatus(); ArtCompass.GetStatus(); ArtGyroscope.GetStatus();
        foreach (string name in new[] { "ms_GyroDrift", "m_OldGyroRot", "ms_GyroCorrected", "old_Output" }) Static(typeof(ArtGyroscope), name).SetValue(null, Quaternion.identity);
        Static(typeof(ArtGyroscope), "filteredAngleError").SetValue(null, 0f);
    }
    static FieldInfo Static(Type type, string name) { return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic); }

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
