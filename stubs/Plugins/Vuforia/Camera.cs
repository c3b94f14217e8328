// Stand-in for the Vuforia AR plug-in's camera (Vuforia API, not available here): the AR camera
// behaviour, its projection and video viewport computed from the device camera the host describes,
// and the camera device's focus and torch modes.
using UnityEngine;

namespace Vuforia
{
    public class QCARBehaviour : MonoBehaviour
    {
        // The camera image fills the screen keeping its aspect, centred: the part outside is cut off.
        public Rect GetViewportRectangle()
        {
            Vector2 image = QCARUnity.ImageSize(Screen.orientation);
            float scale = Mathf.Max(Screen.width / image.x, Screen.height / image.y);
            float w = image.x * scale, h = image.y * scale;
            return new Rect((Screen.width - w) * 0.5f, (Screen.height - h) * 0.5f, w, h);
        }
    }

    public static class QCARUnity
    {
        // The device camera's frustum as an OpenGL projection; zero while no AR camera runs.
        public static Matrix4x4 GetProjectionGL(float nearPlane, float farPlane, ScreenOrientation screenOrientation)
        {
            if (Object.FindObjectOfType<QCARBehaviour>() == null) return Matrix4x4.zero;
            Vector2 image = ImageSize(screenOrientation);
            float fov = VuforiaHost.CameraFieldOfView;
            if (Portrait(screenOrientation))
                fov = 2f * Mathf.Atan(Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * image.y / image.x) * Mathf.Rad2Deg;
            return Matrix4x4.Perspective(fov, image.x / image.y, nearPlane, farPlane);
        }

        static bool Portrait(ScreenOrientation o) { return o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown; }

        // The camera image as the screen shows it: turned a quarter in portrait.
        internal static Vector2 ImageSize(ScreenOrientation o)
        {
            Vector2 s = VuforiaHost.CameraImageSize;
            return Portrait(o) ? new Vector2(s.y, s.x) : s;
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        static CameraDevice s_instance = new CameraDevice();
        internal FocusMode m_focusMode = FocusMode.FOCUS_MODE_NORMAL;
        internal bool m_torch;

        public static CameraDevice Instance { get { return s_instance; } }
        internal static void Reset() { s_instance = new CameraDevice(); }

        // A mode the device lacks is refused and the current one kept.
        public bool SetFocusMode(FocusMode mode)
        {
            if (!VuforiaHost.SupportedFocusModes.Contains(mode)) return false;
            m_focusMode = mode;
            return true;
        }

        public bool SetFlashTorchMode(bool on)
        {
            if (!VuforiaHost.FlashSupported) return false;
            m_torch = on;
            return true;
        }
    }
}
