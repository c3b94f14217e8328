// The host's part of the Vuforia stand-in: what the device's tracker and camera would give. The
// scripts never call it; the start and the tests do.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaHost
    {
        public static readonly HashSet<CameraDevice.FocusMode> SupportedFocusModes = new HashSet<CameraDevice.FocusMode>();
        public static bool FlashSupported;
        public static bool ExtendedTrackingSupported;
        public static float CameraFieldOfView;
        public static Vector2 CameraImageSize;

        // A device with every focus mode, a torch, extended tracking and a 640x480 camera seeing 45° high.
        public static void Reset()
        {
            SupportedFocusModes.Clear();
            foreach (CameraDevice.FocusMode m in System.Enum.GetValues(typeof(CameraDevice.FocusMode))) SupportedFocusModes.Add(m);
            FlashSupported = true; ExtendedTrackingSupported = true;
            CameraFieldOfView = 45f; CameraImageSize = new Vector2(640f, 480f);
            CameraDevice.Reset();
        }

        static VuforiaHost() { Reset(); }

        public static void SetStatus(TrackableBehaviour trackable, TrackableBehaviour.Status status) { trackable.SetStatus(status); }
        public static void SetTrackableName(TrackableBehaviour trackable, string trackableName) { trackable.m_trackableName = trackableName; }

        public static CameraDevice.FocusMode FocusMode { get { return CameraDevice.Instance.m_focusMode; } }
        public static bool TorchOn { get { return CameraDevice.Instance.m_torch; } }
        public static bool ExtendedTracking(ImageTargetBehaviour target) { return target.ImageTarget.m_extendedTracking; }
        public static bool ExtendedTracking(MultiTargetBehaviour target) { return target.MultiTarget.m_extendedTracking; }
    }
}
