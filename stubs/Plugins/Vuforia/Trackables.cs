// Stand-in for the Vuforia AR plug-in's trackables (Vuforia API, not available here): a trackable
// keeps the status the host gives it and tells its registered handlers of each change.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> m_handlers = new List<ITrackableEventHandler>();
        Status m_status = Status.UNKNOWN;
        internal string m_trackableName;

        public Status CurrentStatus { get { return m_status; } }
        public string TrackableName { get { return m_trackableName ?? name; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (handler != null && !m_handlers.Contains(handler)) m_handlers.Add(handler);
        }

        // The device's tracker found a new status: every handler registered so far hears of it.
        internal void SetStatus(Status status)
        {
            if (status == m_status) return;
            Status previous = m_status;
            m_status = status;
            foreach (ITrackableEventHandler h in m_handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }

    // The target object behind an image or multi target: extended tracking is on or off.
    public abstract class ExtendedTrackable
    {
        internal bool m_extendedTracking;
        public bool StartExtendedTracking()
        {
            if (!VuforiaHost.ExtendedTrackingSupported) return false;
            m_extendedTracking = true;
            return true;
        }
        public bool StopExtendedTracking()
        {
            m_extendedTracking = false;
            return true;
        }
    }

    public class ImageTarget : ExtendedTrackable { }
    public class MultiTarget : ExtendedTrackable { }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        readonly ImageTarget m_target = new ImageTarget();
        public ImageTarget ImageTarget { get { return m_target; } }
    }

    public class MultiTargetBehaviour : TrackableBehaviour
    {
        readonly MultiTarget m_target = new MultiTarget();
        public MultiTarget MultiTarget { get { return m_target; } }
    }

    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
}
