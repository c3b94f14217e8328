// The host's part for the stand-in's media and device side: the clips the scene's assets would
// hold, the movies played, whether the activity indicator runs, the calls made to the device's
// Java side and the answers it gives, and the frame step that advances animations, audio and
// particles.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public sealed class Movie
        {
            public string path;
            public Color bgColor;
            public FullScreenMovieControlMode controlMode;
            public FullScreenMovieScalingMode scalingMode;
        }

        public sealed class JavaCall
        {
            public string className;
            public string method;
            public object[] args;
            public override string ToString() { return className + "." + method + "(" + string.Join(", ", args) + ")"; }
        }

        public static readonly List<Movie> Movies = new List<Movie>();
        public static readonly List<JavaCall> JavaCalls = new List<JavaCall>();
        public static bool ActivityIndicator;
        static readonly Dictionary<string, object> s_javaAnswers = new Dictionary<string, object>();
        // The frames a level started with Application.LoadLevelAsync takes to load (0: done at once).
        public static int LevelLoadFrames;

        static partial void ResetMedia()
        {
            Movies.Clear(); JavaCalls.Clear(); s_javaAnswers.Clear(); LevelLoadFrames = 0; ActivityIndicator = false;
        }

        // Animations, audio and particles advance by the frame's delta, after the scripts' Update.
        static partial void MediaFrame()
        {
            foreach (GameObject go in Scene.AllObjects())
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Animation a) a.Advance(Time.deltaTime);
                    else if (c is AudioSource s) s.Advance(Time.deltaTime);
                    else if (c is ParticleSystem p) p.Advance(Time.deltaTime);
                }
        }

        public static AnimationClip MakeAnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            return new AnimationClip(name, length) { wrapMode = wrapMode };
        }
        public static AudioClip MakeAudioClip(string name, float length) { return new AudioClip(name, length); }

        // What the Java side answers to a typed call or field read (Call<T>, GetStatic<T>...) of
        // className.member; unanswered ones give default(T).
        public static void SetJavaAnswer(string className, string member, object answer) { s_javaAnswers[className + "." + member] = answer; }
        internal static object JavaAnswer(string className, string member)
        {
            return s_javaAnswers.TryGetValue(className + "." + member, out object answer) ? answer : null;
        }

        // A Java object that already exists on the device (the current activity...), to give as an answer.
        public static AndroidJavaObject MakeJavaObject(string className) { return new AndroidJavaObject(className, false); }
    }
}
