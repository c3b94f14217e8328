// The host's part of the Unity engine stand-in for input and the immediate-mode GUI: what the
// device gives (touches, mouse, axes, sensors, location), rolled at the start of each frame, and the
// OnGUI pass after LateUpdate with the frame's mouse and touch events, then Repaint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // One thing drawn by the Repaint pass; Rect is on the screen (top-left origin, as GUI
        // rects), after GUI.matrix and the groups.
        public sealed class DrawnItem
        {
            public readonly string Kind, Text;
            public readonly Rect Rect;
            public readonly Texture Texture;
            public readonly GUIStyle Style;
            public readonly Color Color;
            public readonly int Depth;
            public readonly ScaleMode ScaleMode;
            public readonly MonoBehaviour Owner;
            internal DrawnItem(string kind, Rect rect, string text, Texture texture, GUIStyle style, Color color, int depth, ScaleMode scaleMode, MonoBehaviour owner)
            {
                Kind = kind; Rect = rect; Text = text; Texture = texture; Style = style; Color = color; Depth = depth; ScaleMode = scaleMode; Owner = owner;
            }
            public override string ToString() { return Kind + " " + Rect + " \"" + Text + "\""; }
        }

        // What the last frame's OnGUI pass drew, back to front.
        public static readonly List<DrawnItem> Drawn = new List<DrawnItem>();

        static Touch[] s_newTouches;
        static Vector2 s_mouse;
        static readonly bool[] s_mouseButtons = new bool[3];
        static Vector2? s_click;
        static Vector3[] s_newAcceleration;
        static readonly List<Event> s_guiEvents = new List<Event>();
        static readonly Dictionary<MonoBehaviour, int> s_guiDepths = new Dictionary<MonoBehaviour, int>();

        static partial void ResetInput()
        {
            s_newTouches = null; s_mouse = Vector2.zero; Array.Clear(s_mouseButtons, 0, 3); s_click = null; s_newAcceleration = null;
            s_guiEvents.Clear(); s_guiDepths.Clear(); Drawn.Clear();
            Input.s_touches = new Touch[0]; Input.s_mousePosition = Vector3.zero; Input.s_mouseDelta = Vector2.zero;
            Array.Clear(Input.s_buttons, 0, 3); Array.Clear(Input.s_down, 0, 3); Array.Clear(Input.s_up, 0, 3);
            Input.s_axes.Clear(); Input.s_heldButtons.Clear();
            Input.s_acceleration = Vector3.zero; Input.s_accelerationEvents = new AccelerationEvent[0];
            Input.s_gyro = new Gyroscope(); Input.s_compass = new Compass(); Input.s_location = new LocationService();
            GUI.Reset();
        }

        // ---- setters: they take effect at the next Step ----

        // A touch as the device reports it; its deltaPosition and deltaTime come from the same
        // finger's previous frame.
        public static Touch Touch(int fingerId, Vector2 position, TouchPhase phase, int tapCount = 1)
        {
            return new Touch(fingerId, position, phase, tapCount);
        }

        // The touches of the next frame. Later frames keep them (Began and Moved become
        // Stationary, Ended and Canceled go) until the host sets others; no argument lifts all.
        public static void SetTouches(params Touch[] touches) { s_newTouches = touches ?? new Touch[0]; }

        // The mouse in screen pixels from the bottom left, as Input.mousePosition.
        public static void SetMouse(Vector2 position, bool left, bool right = false)
        {
            s_mouse = position; s_mouseButtons[0] = left; s_mouseButtons[1] = right;
        }

        // A left press and release at (x, y) (screen pixels from the bottom left) within the next
        // frame: both GUI events, and Input's button down and up.
        public static void Click(float x, float y) { s_click = new Vector2(x, y); s_mouse = new Vector2(x, y); }

        public static void SetAxis(string name, float value) { Input.s_axes[name] = value; }
        public static void SetButton(string name, bool held) { if (held) Input.s_heldButtons.Add(name); else Input.s_heldButtons.Remove(name); }

        // The accelerometer's samples of the next frame (the last is Input.acceleration); a frame
        // without new samples reports the current value once.
        public static void SetAcceleration(params Vector3[] samples) { if (samples != null && samples.Length > 0) s_newAcceleration = samples; }

        public static void SetGyro(Quaternion attitude, Vector3 gravity, Vector3 rotationRate, Vector3 userAcceleration)
        {
            Gyroscope g = Input.s_gyro;
            g.m_attitude = attitude; g.m_gravity = gravity; g.m_rotationRate = rotationRate; g.m_rotationRateUnbiased = rotationRate; g.m_userAcceleration = userAcceleration;
        }

        public static void SetCompass(float magneticHeading, float trueHeading, float headingAccuracy, Vector3 rawVector)
        {
            Compass c = Input.s_compass;
            c.m_magneticHeading = magneticHeading; c.m_trueHeading = trueHeading; c.m_headingAccuracy = headingAccuracy; c.m_rawVector = rawVector;
            c.m_timestamp = Time.realtimeSinceStartup;
        }

        // The device's position fix; it turns an initializing location service to Running.
        public static void SetLocation(float latitude, float longitude, float altitude, float horizontalAccuracy, float verticalAccuracy)
        {
            Input.s_location.Fix(new LocationInfo
            {
                m_latitude = latitude, m_longitude = longitude, m_altitude = altitude,
                m_horizontalAccuracy = horizontalAccuracy, m_verticalAccuracy = verticalAccuracy, m_timestamp = Time.realtimeSinceStartup
            });
        }
        public static void SetLocationEnabledByUser(bool enabled) { Input.s_location.m_enabledByUser = enabled; }
        public static void SetLocationStatus(LocationServiceStatus status) { Input.s_location.m_status = status; Input.s_location.m_runNextFrame = false; }

        // ---- the frame ----

        static partial void InputFrame()
        {
            // Touches: the host's new ones, or the previous ones carried on.
            Touch[] previous = Input.s_touches;
            Touch[] touches;
            if (s_newTouches != null) { touches = (Touch[])s_newTouches.Clone(); s_newTouches = null; }
            else
            {
                var kept = new List<Touch>();
                foreach (Touch t in previous)
                {
                    if (!t.Down) continue;
                    Touch k = t;
                    k.m_phase = TouchPhase.Stationary; k.m_deltaPosition = Vector2.zero;
                    kept.Add(k);
                }
                touches = kept.ToArray();
            }
            bool began = false;
            for (int i = 0; i < touches.Length; i++)
            {
                int before = Array.FindIndex(previous, p => p.fingerId == touches[i].fingerId && p.Down);
                touches[i].m_deltaPosition = before >= 0 ? touches[i].position - previous[before].position : Vector2.zero;
                touches[i].m_deltaTime = before >= 0 ? Time.deltaTime : 0f;
                if (i == 0 && before < 0) began = true;
            }
            Input.s_touches = touches;

            // The mouse, moved and pressed by the first touch as well (it stays where that touch left).
            Vector2 last = Input.s_mousePosition;
            if (touches.Length > 0) s_mouse = touches[0].position;
            Vector2 position = s_click ?? s_mouse;
            bool touching = Array.Exists(touches, t => t.Down);
            for (int b = 0; b < 3; b++)
            {
                bool held = s_mouseButtons[b] || (b == 0 && touching);
                Input.s_down[b] = held && !Input.s_buttons[b];
                Input.s_up[b] = !held && Input.s_buttons[b];
                Input.s_buttons[b] = held;
            }
            if (s_click.HasValue) { Input.s_down[0] = true; Input.s_up[0] = true; }
            Input.s_mousePosition = position;
            Input.s_mouseDelta = began ? Vector2.zero : position - last;

            // The GUI events of the frame, top-left origin.
            s_guiEvents.Clear();
            var gui = new Vector2(position.x, Screen.height - position.y);
            if (s_click.HasValue)
            {
                s_guiEvents.Add(new Event { type = EventType.MouseDown, mousePosition = gui });
                s_guiEvents.Add(new Event { type = EventType.MouseUp, mousePosition = gui });
            }
            else
            {
                bool dragged = false;
                for (int b = 0; b < 2; b++)
                {
                    if (Input.s_down[b]) s_guiEvents.Add(new Event { type = EventType.MouseDown, mousePosition = gui, m_button = b });
                    else if (Input.s_buttons[b] && !dragged && Input.s_mouseDelta != Vector2.zero)
                    {
                        dragged = true;
                        s_guiEvents.Add(new Event { type = EventType.MouseDrag, mousePosition = gui, delta = new Vector2(Input.s_mouseDelta.x, -Input.s_mouseDelta.y), m_button = b });
                    }
                    if (Input.s_up[b]) s_guiEvents.Add(new Event { type = EventType.MouseUp, mousePosition = gui, m_button = b });
                }
            }
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            if (wheel != 0f) s_guiEvents.Add(new Event { type = EventType.ScrollWheel, mousePosition = gui, delta = new Vector2(0f, -wheel / 0.1f) });
            s_click = null;

            // Sensors.
            Vector3[] samples = s_newAcceleration ?? new[] { Input.s_acceleration };
            s_newAcceleration = null;
            Input.s_acceleration = samples[samples.Length - 1];
            Input.s_accelerationEvents = Array.ConvertAll(samples, a => new AccelerationEvent { m_acceleration = a, m_deltaTime = Time.deltaTime / samples.Length });
            Input.s_location.Frame();
        }

        // OnGUI for each of the frame's events: front scripts (lower GUI.depth) first for the mouse
        // events, back ones first for Repaint.
        static partial void GuiFrame()
        {
            Drawn.Clear();
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject go in Scene.AllObjects())
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour b && b.m_on && b.m_started && !b.m_destroyed && Messages.Has(b.GetType(), "OnGUI")) scripts.Add(b);
            if (scripts.Count == 0) return;
            var events = new List<Event>(s_guiEvents);
            events.Add(new Event { type = EventType.Repaint, mousePosition = new Vector2(Input.s_mousePosition.x, Screen.height - Input.s_mousePosition.y) });
            foreach (Event template in events)
            {
                bool repaint = template.type == EventType.Repaint;
                var order = new List<KeyValuePair<int, MonoBehaviour>>();
                for (int i = 0; i < scripts.Count; i++) order.Add(new KeyValuePair<int, MonoBehaviour>(i, scripts[i]));
                order.Sort((x, y) =>
                {
                    int dx = Depth(x.Value), dy = Depth(y.Value);
                    int byDepth = repaint ? dy.CompareTo(dx) : dx.CompareTo(dy);
                    return byDepth != 0 ? byDepth : x.Key.CompareTo(y.Key);
                });
                var e = new Event(template);
                foreach (var kv in order)
                {
                    MonoBehaviour b = kv.Value;
                    if (!b.m_on || b.m_destroyed) continue;
                    GUI.BeginCall(b, e);
                    Messages.Call(b, "OnGUI", null);
                    s_guiDepths[b] = GUI.depth;
                }
                GUI.EndPass(template.type == EventType.MouseUp);
            }
            foreach (MonoBehaviour gone in new List<MonoBehaviour>(s_guiDepths.Keys)) if (gone.m_destroyed) s_guiDepths.Remove(gone);
        }

        static int Depth(MonoBehaviour b) { return s_guiDepths.TryGetValue(b, out int d) ? d : 0; }
    }
}
