// Stand-in for the Unity engine's animation, audio, particle, movie and activity indicator parts
// (Unity engine API, not available here): plain state that the host's frame loop advances by
// Time.deltaTime (Host.Media.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    // Tells when a component has woken on an active object since it was last seen off, for the
    // play-on-awake behaviours. Checked when the component is used and in the frame loop.
    internal struct WakeWatch
    {
        bool m_seen;
        internal bool Woke(bool on)
        {
            if (!on) { m_seen = false; return false; }
            if (m_seen) return false;
            m_seen = true;
            return true;
        }
    }

    public sealed class AnimationClip : Object
    {
        readonly float m_length;
        /// <summary>
        /// The length is fixed when the clip is made. In Unity a clip's length follows from its
        /// animation curves.
        /// </summary>
        internal AnimationClip(string name, float length) { this.name = name; m_length = length; }
        public float length { get { return m_length; } }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        readonly Animation m_owner;
        readonly AnimationClip m_clip;
        readonly string m_name;
        internal bool m_enabled;
        internal float m_fadeTarget = -1f, m_fadeSpeed;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner; m_clip = clip; m_name = name;
            wrapMode = clip.wrapMode;
        }

        public string name { get { return m_name; } }
        public float length { get { return m_clip.length; } }
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        internal WrapMode Mode
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                return m_owner.wrapMode != WrapMode.Default ? m_owner.wrapMode : WrapMode.Once;
            }
        }

        internal void Start() { m_enabled = true; m_fadeTarget = -1f; }
        internal void Halt() { m_enabled = false; m_fadeTarget = -1f; time = 0f; }

        // Time runs on past the clip's end for the looping modes (the pose wraps, bounces or holds);
        // a Once clip stops and rewinds at its end, or at its start when it plays backwards.
        internal void Advance(float dt)
        {
            if (!m_enabled) return;
            time += dt * speed;
            if (m_fadeTarget >= 0f)
            {
                weight = Mathf.MoveTowards(weight, m_fadeTarget, m_fadeSpeed * dt);
                if (weight == m_fadeTarget)
                {
                    if (m_fadeTarget == 0f) { Halt(); return; }
                    m_fadeTarget = -1f;
                }
            }
            if (Mode == WrapMode.Once && (speed >= 0f ? time >= length : time <= 0f)) Halt();
        }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] List<AnimationClip> m_clips = new List<AnimationClip>();
        [SerializeField] List<string> m_clipNames = new List<string>();
        [SerializeField] AnimationClip m_clip;
        List<AnimationState> m_states;
        WakeWatch m_wake;

        [SerializeField] bool m_playAutomatically = true;
        [SerializeField] WrapMode m_wrapMode;

        public bool playAutomatically { get { return m_playAutomatically; } set { m_playAutomatically = value; } }
        public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && !m_clipNames.Contains(value.name)) AddClip(value, value.name);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = m_clipNames.IndexOf(newName);
            if (i >= 0) { m_clips[i] = clip; m_clipNames[i] = newName; }
            else { m_clips.Add(clip); m_clipNames.Add(newName); }
            if (m_states != null)
            {
                m_states.RemoveAll(s => s.name == newName);
                m_states.Add(new AnimationState(this, clip, newName));
            }
        }

        List<AnimationState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new List<AnimationState>();
                    for (int i = 0; i < m_clips.Count; i++) m_states.Add(new AnimationState(this, m_clips[i], m_clipNames[i]));
                }
                return m_states;
            }
        }

        AnimationState Find(string name) { return States.Find(s => s.name == name); }

        // The default clip starts when the component wakes on an active object.
        internal void CheckWake()
        {
            if (m_wake.Woke(m_on && !m_destroyed) && playAutomatically && m_clip != null) PlayState(Find(m_clip.name));
        }

        public AnimationState this[string name] { get { CheckWake(); return Find(name); } }

        public bool isPlaying { get { CheckWake(); return States.Exists(s => s.m_enabled); } }
        public bool IsPlaying(string name)
        {
            CheckWake();
            AnimationState s = Find(name);
            return s != null && s.m_enabled;
        }

        public bool Play()
        {
            CheckWake();
            return m_clip != null && PlayState(Find(m_clip.name));
        }
        public bool Play(string animation) { CheckWake(); return PlayState(Find(animation)); }

        // Stops the others without rewinding this one, as Unity's Play does.
        bool PlayState(AnimationState state)
        {
            if (state == null) return false;
            // Every other playing state is halted, because this stub has no layers. Unity's Play,
            // in its default mode, stops only the states in the same layer.
            foreach (AnimationState s in States) if (s != state && s.m_enabled) s.Halt();
            state.Start();
            state.weight = 1f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CheckWake();
            AnimationState state = Find(animation);
            if (state == null) return;
            if (fadeLength <= 0f) { PlayState(state); return; }
            foreach (AnimationState s in States)
            {
                if (s == state || !s.m_enabled) continue;
                s.m_fadeTarget = 0f; s.m_fadeSpeed = 1f / fadeLength;
            }
            if (!state.m_enabled) state.weight = 0f;
            state.Start();
            state.m_fadeTarget = 1f; state.m_fadeSpeed = 1f / fadeLength;
        }

        public void Stop() { CheckWake(); foreach (AnimationState s in States) s.Halt(); }
        public void Stop(string name)
        {
            CheckWake();
            AnimationState s = Find(name);
            if (s != null) s.Halt();
        }

        public void Rewind(string name)
        {
            CheckWake();
            AnimationState s = Find(name);
            if (s != null) s.time = 0f;
        }

        // Poses the object at the enabled states' times; the stand-in has no pose to apply.
        public void Sample() { CheckWake(); }

        internal void Advance(float dt)
        {
            CheckWake();
            if (!m_on || m_destroyed || m_states == null) return;
            foreach (AnimationState s in m_states.ToArray()) s.Advance(dt);
        }
    }

    public sealed class AudioClip : Object
    {
        readonly float m_length;
        internal AudioClip(string name, float length) { this.name = name; m_length = length; }
        public float length { get { return m_length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] float m_volume = 1f;
        [SerializeField] bool m_loop, m_playOnAwake = true;
        bool m_playing;
        float m_time;
        WakeWatch m_wake;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }

        internal void CheckWake()
        {
            if (m_wake.Woke(m_on && !m_destroyed) && playOnAwake && m_clip != null) Play();
        }

        public bool isPlaying { get { CheckWake(); return m_playing; } }

        public void Play()
        {
            CheckWake();
            if (m_clip == null) return;
            m_playing = true;
            m_time = 0f;
        }

        public void Stop() { CheckWake(); m_playing = false; m_time = 0f; }

        // A clip that is not looping ends once its length has played.
        internal void Advance(float dt)
        {
            CheckWake();
            if (!m_playing || !m_on || m_destroyed) return;
            if (m_clip == null) { m_playing = false; return; }
            m_time += dt;
            if (m_time < m_clip.length) return;
            if (loop && m_clip.length > 0f) m_time %= m_clip.length;
            else { m_playing = false; m_time = 0f; }
        }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// The particle cap is fixed at 1000 here. Unity's maxParticles defaults to 1000 but can be
        /// set for each system.
        /// </summary>
        const int MaxParticles = 1000;
        enum State { Stopped, Playing }
        State m_state;
        bool m_emitting;
        float m_time, m_clock, m_toEmit;
        readonly Queue<float> m_deaths = new Queue<float>();
        WakeWatch m_wake;

        [SerializeField] bool m_playOnAwake = true, m_loop = true;
        [SerializeField] float m_duration = 5f, m_emissionRate = 10f, m_startLifetime = 5f;

        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public float emissionRate { get { return m_emissionRate; } set { m_emissionRate = value; } }

        internal void CheckWake()
        {
            if (m_wake.Woke(gameObject != null && gameObject.activeInHierarchy && !m_destroyed) && playOnAwake) PlayOne();
        }

        public bool isPlaying { get { CheckWake(); return m_state == State.Playing; } }
        public int particleCount { get { CheckWake(); return m_deaths.Count; } }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true) { foreach (ParticleSystem p in Targets(withChildren)) { p.CheckWake(); p.PlayOne(); } }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Targets(withChildren)) { p.CheckWake(); p.m_state = State.Stopped; p.m_emitting = false; p.m_time = 0f; } }
        public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Targets(withChildren)) { p.CheckWake(); p.m_deaths.Clear(); p.m_toEmit = 0f; } }

        void PlayOne()
        {
            if (m_state == State.Playing) return;
            m_state = State.Playing;
            m_emitting = true;
            m_time = 0f;
        }

        // Emits emissionRate particles a second while emitting; each lives startLifetime seconds.
        // A system that does not loop stops emitting after its duration and stops once its last
        // particle has died.
        internal void Advance(float dt)
        {
            CheckWake();
            if (gameObject == null || !gameObject.activeInHierarchy || m_destroyed) return;
            m_clock += dt;
            while (m_deaths.Count > 0 && m_deaths.Peek() <= m_clock) m_deaths.Dequeue();
            if (m_state != State.Playing) return;
            float emitFor = dt;
            m_time += dt;
            if (m_time >= m_duration)
            {
                if (m_loop) m_time %= m_duration;
                else { emitFor = Mathf.Max(0f, dt - (m_time - m_duration)); m_time = m_duration; }
            }
            if (m_emitting)
            {
                m_toEmit += m_emissionRate * emitFor;
                int n = (int)m_toEmit;
                m_toEmit -= n;
                for (int i = 0; i < n && m_deaths.Count < MaxParticles; i++) m_deaths.Enqueue(m_clock + m_startLifetime);
                if (!m_loop && m_time >= m_duration) m_emitting = false;
            }
            if (!m_emitting && m_deaths.Count == 0) { m_state = State.Stopped; m_time = 0f; }
        }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    // The device's movie player and activity indicator: each movie asked for is recorded for the
    // host (Host.Movies), and whether the indicator runs is kept there (Host.ActivityIndicator).
    public static class Handheld
    {
        public static void StartActivityIndicator() { Host.ActivityIndicator = true; }
        public static void StopActivityIndicator() { Host.ActivityIndicator = false; }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Host.Movies.Add(new Host.Movie { path = path, bgColor = bgColor, controlMode = controlMode, scalingMode = scalingMode });
            return true;
        }
    }
}
