// Stand-in for the Unity engine's Input (Unity engine API, not available here): touches, mouse,
// axes and buttons, accelerometer, gyroscope, compass and location service, as the host sets them
// (Host.Input.cs) and rolled once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds the touch, mouse, axis, button and sensor readings as internal static fields that the
    /// host writes each frame, and hands them to scripts through read-only getters, so scripts only
    /// see what the host last rolled in. Gyroscope and compass readings depend on their enabled
    /// flags. The location service goes from Stopped through Initializing to Running: Start begins
    /// it, and then either a fix from the host or the next frame's Frame call completes it.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        internal int m_fingerId, m_tapCount;
        internal Vector2 m_position, m_deltaPosition;
        internal float m_deltaTime;
        internal TouchPhase m_phase;

        internal Touch(int fingerId, Vector2 position, TouchPhase phase, int tapCount)
        {
            m_fingerId = fingerId; m_position = position; m_phase = phase; m_tapCount = tapCount;
            m_deltaPosition = Vector2.zero; m_deltaTime = 0f;
        }

        public int fingerId { get { return m_fingerId; } }
        public Vector2 position { get { return m_position; } }
        public Vector2 deltaPosition { get { return m_deltaPosition; } }
        public float deltaTime { get { return m_deltaTime; } }
        public int tapCount { get { return m_tapCount; } }
        public TouchPhase phase { get { return m_phase; } }
        internal bool Down { get { return m_phase != TouchPhase.Ended && m_phase != TouchPhase.Canceled; } }
    }

    public struct AccelerationEvent
    {
        internal Vector3 m_acceleration;
        internal float m_deltaTime;
        public Vector3 acceleration { get { return m_acceleration; } }
        public float deltaTime { get { return m_deltaTime; } }
    }

    // Readings are given while the gyroscope is enabled, as on a device.
    public class Gyroscope
    {
        internal Quaternion m_attitude = Quaternion.identity;
        internal Vector3 m_gravity, m_rotationRate, m_rotationRateUnbiased, m_userAcceleration;
        internal Gyroscope() { }
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 1f / 60f;
        public Quaternion attitude { get { return enabled ? m_attitude : Quaternion.identity; } }
        public Vector3 gravity { get { return enabled ? m_gravity : Vector3.zero; } }
        public Vector3 rotationRate { get { return enabled ? m_rotationRate : Vector3.zero; } }
        public Vector3 rotationRateUnbiased { get { return enabled ? m_rotationRateUnbiased : Vector3.zero; } }
        public Vector3 userAcceleration { get { return enabled ? m_userAcceleration : Vector3.zero; } }
    }

    // Readings are given while the compass is enabled; the true heading also needs the location
    // service running, as Unity documents.
    public class Compass
    {
        internal float m_magneticHeading, m_trueHeading, m_headingAccuracy;
        internal Vector3 m_rawVector;
        internal double m_timestamp;
        internal Compass() { }
        public bool enabled { get; set; }
        public float magneticHeading { get { return enabled ? m_magneticHeading : 0f; } }
        public float trueHeading { get { return enabled && Input.location.status == LocationServiceStatus.Running ? m_trueHeading : 0f; } }
        public float headingAccuracy { get { return enabled ? m_headingAccuracy : 0f; } }
        public Vector3 rawVector { get { return enabled ? m_rawVector : Vector3.zero; } }
        public double timestamp { get { return enabled ? m_timestamp : 0d; } }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        internal float m_latitude, m_longitude, m_altitude, m_horizontalAccuracy, m_verticalAccuracy;
        internal double m_timestamp;
        public float latitude { get { return m_latitude; } }
        public float longitude { get { return m_longitude; } }
        public float altitude { get { return m_altitude; } }
        public float horizontalAccuracy { get { return m_horizontalAccuracy; } }
        public float verticalAccuracy { get { return m_verticalAccuracy; } }
        public double timestamp { get { return m_timestamp; } }
    }

    // Stopped until Start; Start fails when the user has not enabled the service, else initializes
    // until the host's fix arrives (at the next frame when the host already gave one).
    public class LocationService
    {
        internal LocationServiceStatus m_status = LocationServiceStatus.Stopped;
        internal bool m_enabledByUser = true, m_hasFix, m_runNextFrame;
        internal LocationInfo m_fix, m_lastData;
        internal LocationService() { }

        public bool isEnabledByUser { get { return m_enabledByUser; } }
        public LocationServiceStatus status { get { return m_status; } }
        public LocationInfo lastData { get { return m_lastData; } }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            if (m_status == LocationServiceStatus.Running || m_status == LocationServiceStatus.Initializing) return;
            if (!m_enabledByUser || !SystemInfo.supportsLocationService) { m_status = LocationServiceStatus.Failed; return; }
            m_status = LocationServiceStatus.Initializing;
            m_runNextFrame = m_hasFix;
        }

        public void Stop() { m_status = LocationServiceStatus.Stopped; m_runNextFrame = false; }

        internal void Fix(LocationInfo fix)
        {
            m_fix = fix; m_hasFix = true;
            if (m_status == LocationServiceStatus.Initializing || m_status == LocationServiceStatus.Running) { m_status = LocationServiceStatus.Running; m_lastData = fix; }
        }

        internal void Frame()
        {
            if (m_runNextFrame && m_status == LocationServiceStatus.Initializing) { m_status = LocationServiceStatus.Running; m_lastData = m_fix; }
            m_runNextFrame = false;
        }
    }

    public static class Input
    {
        internal static Touch[] s_touches = new Touch[0];
        internal static Vector3 s_mousePosition;
        internal static readonly bool[] s_buttons = new bool[3], s_down = new bool[3], s_up = new bool[3];
        internal static Vector2 s_mouseDelta;
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> s_heldButtons = new HashSet<string>();
        internal static Vector3 s_acceleration;
        internal static AccelerationEvent[] s_accelerationEvents = new AccelerationEvent[0];
        internal static Gyroscope s_gyro = new Gyroscope();
        internal static Compass s_compass = new Compass();
        internal static LocationService s_location = new LocationService();

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_touches[index];
        }

        // Bottom-left origin; a touch moves it, as Unity simulates the mouse with touches.
        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool GetMouseButton(int button) { return Check(button) && s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return Check(button) && s_down[button]; }
        public static bool GetMouseButtonUp(int button) { return Check(button) && s_up[button]; }
        static bool Check(int button)
        {
            if (button < 0) throw new ArgumentException("Invalid mouse button index.");
            return button < s_buttons.Length;
        }

        // The host's axis value; "Mouse X" and "Mouse Y" follow the mouse's movement of the frame
        // (0.1 per pixel, the default sensitivity) when the host has not set them.
        public static float GetAxis(string axisName)
        {
            // An axis name that has not been set gives 0 in this stub, apart from "Mouse X" and
            // "Mouse Y". Unity instead throws an ArgumentException for an axis that is not set up
            // in its Input Manager.
            if (s_axes.TryGetValue(axisName, out float v)) return v;
            if (axisName == "Mouse X") return s_mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return s_mouseDelta.y * 0.1f;
            return 0f;
        }
        /// <summary>
        /// A button name that has not been set gives false in this stub, unlike Unity, which throws
        /// an ArgumentException for a button that is not set up in its Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_heldButtons.Contains(buttonName); }

        public static Vector3 acceleration { get { return s_acceleration; } }
        public static AccelerationEvent[] accelerationEvents { get { return (AccelerationEvent[])s_accelerationEvents.Clone(); } }
        public static int accelerationEventCount { get { return s_accelerationEvents.Length; } }
        public static Gyroscope gyro { get { return s_gyro; } }
        public static Compass compass { get { return s_compass; } }
        public static LocationService location { get { return s_location; } }
    }
}
