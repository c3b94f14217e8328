using UnityEngine;

namespace Android.Views
{
    /// <summary>
    /// Detects scaling transformation gestures from the current touches. The <see cref="OnScaleGestureListener"/>
    /// callback will notify users when a particular gesture event has occurred.
    /// </summary>
    public class ScaleGestureDetector
    {
        /// <summary>
        /// Begin returns true so scaling starts; OnScale returns false so the previous span is kept
        /// and GetScaleFactor measures from the span when scaling began.
        /// </summary>
        public class SimpleOnScaleGestureListener : OnScaleGestureListener
        {
            #region OnScaleGestureListener implementation
            public virtual bool OnScale(ScaleGestureDetector detector) { return false; }
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) { return true; }
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
            #endregion
        }

        #region Interfaces
        ///<summary>
        /// The listener for receiving notifications when gestures occur.
        /// If you want to listen for all the different gestures then implement
        /// this interface. If you only want to listen for a subset it might
        /// be easier to extend <see cref="SimpleOnScaleGestureListener"/>.
        ///    
        /// An application will receive events in the following order:
        ///   OnScaleBegin()
        ///      OnScale()                
        ///      OnScale()                
        ///   OnScaleEnd()
        /// </summary>
        public interface OnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }
        #endregion

        /// <summary>
        /// Called without a null check in OnTouchEvent, so it must be set before events arrive.
        /// </summary>
        private OnScaleGestureListener m_Listener;

        private bool m_b_IsInProgress;

        private Vector2 m_CurrSpan;
        private Vector2 m_PrevSpan;
        private Vector2 m_Focus;

        private float m_f_CurrTime;
        private float m_f_PrevTime;

        private float mInitialSpan;

        /// <summary>
        /// In pixels: span must move more than this from mInitialSpan before a gesture begins.
        /// </summary>
        private int mSpanSlop = 1;
        /// <summary>
        /// In pixels: a span below this ends a gesture and prevents one from beginning.
        /// </summary>
        private int mMinSpan = 1;

        #region Constructors
        /// <summary>
        /// The context argument is not used.
        /// </summary>
        public ScaleGestureDetector(object context, OnScaleGestureListener listener)
        {
            m_Listener = listener;
        }

        public ScaleGestureDetector(OnScaleGestureListener listener) : this(null, listener) { }
        #endregion

        #region Public methods
        /// <summary>
        /// Return the average distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Distance between pointers in pixels.</returns>
        public float GetCurrentSpan()
        {
            return m_CurrSpan.magnitude;
        }

        /// <summary>
        /// Return the average X distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Distance between pointers in pixels.</returns>
        public float GetCurrentSpanX()
        {
            return m_CurrSpan.x;
        }

        /// <summary>
        /// Return the average Y distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Distance between pointers in pixels.</returns>
        public float GetCurrentSpanY()
        {
            return m_CurrSpan.y;
        }

        /// <summary>
        /// Get the time of the current event.
        /// </summary>
        /// <returns>Time of the current event in seconds.</returns>
        public float GetEventTime()
        {
            return m_f_CurrTime;
        }

        /// <summary>
        /// Return the X coordinate of the current gesture's focal point.
        /// If a gesture is in progress, the focal point is directly between
        /// each of the pointers forming the gesture.
        ///
        /// If <see cref="IsInProgress()"/> would return false, the result of this
        /// function is undefined.
        /// </summary>
        public float GetFocusX()
        {
            return m_Focus.x;
        }

        /// <summary>
        /// Return the Y coordinate of the current gesture's focal point.
        /// If a gesture is in progress, the focal point is directly between
        /// each of the pointers forming the gesture.
        ///
        /// If <see cref="IsInProgress()"/> would return false, the result of this
        /// function is undefined.
        /// </summary>
        public float GetFocusY()
        {
            return m_Focus.y;
        }

        /// <summary>
        /// Return the previous average distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Previous distance between pointers in pixels.</returns>
        public float GetPreviousSpan()
        {
            return m_PrevSpan.magnitude;
        }

        /// <summary>
        /// Return the previous average X distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Previous distance between pointers in pixels.</returns>
        public float GetPreviousSpanX()
        {
            return m_PrevSpan.x;
        }

        /// <summary>
        /// Return the previous average Y distance between each of the pointers forming the
        /// gesture in progress through the focal point.
        /// </summary>
        /// <returns>Previous distance between pointers in pixels.</returns>
        public float GetPreviousSpanY()
        {
            return m_PrevSpan.y;
        }

        /// <summary>
        /// Return the scaling factor from the previous scale event to the current
        /// event. This value is defined as
        /// <c>(<see cref="GetCurrentSpan()"/> / <see cref="GetPreviousSpan()"/>)</c>.
        /// </summary>
        /// <returns>The current scaling factor.</returns>
        public float GetScaleFactor()
        {
            // Example: current span 300 and previous span 200 give 1.5. The previous span is zero
            // until a gesture has begun.
            return GetCurrentSpan() / GetPreviousSpan();
        }

        /// <summary>
        /// Return the time difference in seconds between the previous
        /// accepted scaling event and the current scaling event.
        /// </summary>
        /// <returns>Time difference since the last scaling event in seconds.</returns>
        public float GetTimeDelta()
        {
            return m_f_CurrTime - m_f_PrevTime;
        }

        /// <summary>
        /// Return if the current gesture is in progress.
        /// </summary>
        /// <returns>True if a scale gesture is in progress.</returns>
        public bool IsInProgress()
        {
            return m_b_IsInProgress;
        }

        public bool OnTouchEvent(Event ev)
        {
            // Seconds from Time.time, which is the same for every event in one frame, so
            // GetTimeDelta can be 0.
            m_f_CurrTime = UnityEngine.Time.time;

            var action = ev.type;

            // Ignore counts as a release here, as does MouseUp.
            var activePointerUp = action == EventType.MouseUp || action == EventType.Ignore;

            // A down event starts a new gesture and an up event ends the current one
            if (action == EventType.MouseDown || activePointerUp)
            {
                // Ends any running gesture first, so the listener never gets two OnScaleBegin
                // calls without an OnScaleEnd between them.
                if (m_b_IsInProgress)
                {
                    m_Listener.OnScaleEnd(this);
                    m_b_IsInProgress = false;
                    mInitialSpan = 0;
                }

                // A release stops here, before span and focus are measured.
                if (activePointerUp)
                {
                    return true;
                }
            }

            // Only MouseDown can be true here, because up events returned above.
            var configChanged = action == EventType.MouseUp || action == EventType.MouseDown;

            var actionTouches = Input.touches;

            // With no touches this is 0, so focus and span become NaN. NaN fails every comparison
            // below, so no gesture begins.
            var count = Input.touchCount;

            // Determine focal point
            var xSum = 0f;
            var ySum = 0f;
            foreach (var t in actionTouches)
            {
                xSum += t.position.x; ySum += t.position.y;
            }

            var xFocus = xSum / count;

            var yFocus = ySum / count;

            // Determine average deviation from focal point
            var xDevSum = 0f;
            var yDevSum = 0f;
            foreach (var p_Touch in actionTouches)
            {
                var x = p_Touch.position.x - xFocus;
                var y = p_Touch.position.y - yFocus;
                xDevSum += Mathf.Abs(x);
                yDevSum += Mathf.Abs(y);

            }
            // The span is twice the mean absolute deviation. Example: touches at x=100 and x=300
            // give a span x of 200.
            var xDev = xDevSum / count;
            var yDev = yDevSum / count;

            m_CurrSpan = 2 * new Vector2(xDev, yDev);

            // Read before the end check. A gesture stopped only by a down event can then restart
            // at once without the slop test.
            var wasInProgress = m_b_IsInProgress;
            m_Focus = new Vector2(xFocus, yFocus);
            var span = GetCurrentSpan();



            if (m_b_IsInProgress == true)
            {
                if (span < mMinSpan || configChanged)
                {
                    m_Listener.OnScaleEnd(this);

                    m_b_IsInProgress = false;
                    // The current span becomes the baseline that the slop test at the next step
                    // compares against.
                    mInitialSpan = span;
                }

            }

            if (configChanged)
            {
                mInitialSpan = span;
            }

            // Example: with a baseline of 100, the span must go above 101 or below 99 to begin.
            if (m_b_IsInProgress == false && span >= mMinSpan && (wasInProgress || Mathf.Abs(span - mInitialSpan) > mSpanSlop))
            {
                // if span exceeds threshold, start scaling
                m_PrevSpan = m_CurrSpan;
                // Makes the first scale factor 1 and the first time delta 0.
                m_f_PrevTime = m_f_CurrTime;
                // The listener can refuse by returning false, and is asked again on a later event.
                m_b_IsInProgress = m_Listener.OnScaleBegin(this);
            }

            // Only DragPerform delivers OnScale. Other events only update span and focus and begin
            // or end gestures.
            if (action == EventType.DragPerform)
            {
                var updatePrev = true;

                if (m_b_IsInProgress == true)
                {
                    // Returning false keeps the old previous span and time, so the factor and
                    // delta build up across events.
                    updatePrev = m_Listener.OnScale(this);
                }

                if (updatePrev)
                {
                    m_PrevSpan = m_CurrSpan;
                    m_f_PrevTime = m_f_CurrTime;
                }
            }
            return true;
        }
        #endregion


        #region Properties
        public Vector2 GetFocus() { return m_Focus; }
        #endregion
    }

}
