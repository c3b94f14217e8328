// The host's part of the Unity engine stand-in: what the engine does around the scripts. It steps
// the frame loop in Unity's order and sets what the device, the player and the scene would give.
// The scripts never call it; the start (example/) and the tests do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public static readonly List<KeyValuePair<LogType, string>> Log = new List<KeyValuePair<LogType, string>>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> LoadedLevels = new List<string>();
        public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        public static string ResourcesFolder;
        public static bool QuitRequested;
        public static bool EchoLog = true;
        static float s_fixedTime;

        // Empties the scene and everything recorded, and puts the data folders under root.
        public static void Reset(string root)
        {
            Scene.Clear();
            Log.Clear(); OpenedUrls.Clear(); LoadedLevels.Clear(); Resources.Clear();
            ResourcesFolder = null; QuitRequested = false;
            Application.s_root = root;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SetScreen(1024, 768);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            SetSensors(true, true, true);
            PlayerPrefs.Reset();
            Time.time = 0f; Time.realtimeSinceStartup = 0f; Time.deltaTime = 0f; Time.frameCount = 0; s_fixedTime = 0f;
            ResetInput(); ResetRendering(); ResetMedia();
        }

        // Each part of the stand-in hooks into the frame here, in its own Host.<Area>.cs.
        static partial void ResetInput();
        static partial void ResetRendering();
        static partial void ResetMedia();
        static partial void InputFrame();
        static partial void MediaFrame();
        static partial void GuiFrame();

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
        public static void SetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }
        public static void SetSensors(bool gyroscope, bool accelerometer, bool location)
        {
            SystemInfo.supportsGyroscope = gyroscope; SystemInfo.supportsAccelerometer = accelerometer; SystemInfo.supportsLocationService = location;
        }

        public static void Step(int frames, float deltaTime) { for (int i = 0; i < frames; i++) Step(deltaTime); }

        // One frame: Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, OnGUI, end of frame.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            InputFrame();
            Scene.StartPending();
            s_fixedTime += deltaTime;
            while (s_fixedTime >= Time.fixedDeltaTime)
            {
                s_fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Scene.Broadcast("FixedUpdate");
                Scene.ResumeCoroutines(Scene.Phase.Fixed);
            }
            Time.deltaTime = deltaTime;
            Scene.Broadcast("Update");
            Scene.ResumeCoroutines(Scene.Phase.Update);
            Scene.RunInvokes();
            MediaFrame();
            Scene.Broadcast("LateUpdate");
            GuiFrame();
            Scene.ResumeCoroutines(Scene.Phase.EndOfFrame);
            Scene.ProcessDestroys();
        }

        // Sends OnApplicationPause or OnApplicationQuit to every active script, as the device does.
        public static void Pause(bool paused) { Scene.Broadcast("OnApplicationPause", paused); }
        public static void Quit() { Scene.Broadcast("OnApplicationQuit"); }
    }
}
