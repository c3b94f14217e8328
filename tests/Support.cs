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

    protected static SendMessageObject Msg(Component target, string message, string param = "")
    {
        return new SendMessageObject { target = target == null ? null : target.transform, message = message, param = param };
    }

    // Steps the frame loop until done() holds; requests run on their own task meanwhile.
    protected static void StepUntil(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Host.Step(0.02f);
            System.Threading.Thread.Sleep(2);
        }
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
    }

    protected static void Near(Quaternion expected, Quaternion actual)
    {
        Assert.True(Quaternion.Angle(expected, actual) < 0.01f, "expected " + expected.eulerAngles + " got " + actual.eulerAngles);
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
