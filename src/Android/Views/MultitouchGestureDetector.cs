using System;
using UnityEngine;

namespace Android.Views
{    public class MultitouchGestureDetector
    {
        // Predefined vars
        public class SimpleOnMultitouchGestureListener : OnMultitouchGestureListener
        {
            #region OnMultitouchGestureListener implementation
            /// <summary>
            /// Defaults return false, so the other gestures in the same event still reach the
            /// listener.
            /// </summary>
            public virtual bool OnPan(Vector2 distance) { return false; }
            public virtual bool OnRotate(float angle, Vector2 pivot) { return false; }
            public virtual bool OnScale(float ratio, Vector2 pivot) { return false; }
            #endregion
        }

        #region Interfaces
        // Events that user of MultitouchGestureDetector should accept and handle
        public interface OnMultitouchGestureListener
        {
            bool OnPan(Vector2 distance);
            bool OnRotate(float angle, Vector2 pivot);
            bool OnScale(float ratio, Vector2 pivot);
        }
        #endregion

        private OnMultitouchGestureListener m_Listener;

        // Simulator-compatible
        private const float WHEEL_SCALE = 1f;
        /// <summary>
        /// Null until the first handled event. Entries are paired with touches by array index, not
        /// by finger id.
        /// </summary>
        private Vector2[] m_a_LastTouchPos;
        /// <summary>
        /// Shared by right-button rotation and left-button pan. With both buttons held, the rotate
        /// update leaves the pan a zero delta.
        /// </summary>
        private Vector3 m_LastMousePos;

        #region Constructors
        public MultitouchGestureDetector(object context, OnMultitouchGestureListener listener)
        {
            m_Listener = listener;
        }

        public MultitouchGestureDetector(OnMultitouchGestureListener listener) : this(null, listener) { }
        #endregion

        #region Touch event handling
        public bool OnTouchEvent(Event ev, params Touch[] p_a_Touches)
        {
            // Each listener call below is guarded by ||. Once one returns true, later gestures in
            // the same event are skipped.
            bool b_Handled = false;

            switch (ev.type)
            {
                case EventType.Repaint:
                case EventType.Layout:
                // These events leave the stored positions untouched, so they add no deltas.
                case EventType.Ignore:
                    break;
                case EventType.ScrollWheel:		// Used for simulator zooming
                    float f_MouseWheel = Input.GetAxis("Mouse ScrollWheel");
                    // Example: wheel axis 0.1 gives a ratio of 1.1. The pivot is in GUI
                    // coordinates, with y down, unlike touch positions.
                    b_Handled = b_Handled || m_Listener.OnScale(1 + f_MouseWheel * WHEEL_SCALE, ev.mousePosition);
                    break;
                default:
                    int i_NumTouchPoints = p_a_Touches.Length;

                    // Read this frame's touch deltapos //
                    Vector2[] a_DeltaPos = new Vector2[i_NumTouchPoints];
                    for (int i = 0; i < i_NumTouchPoints; ++i)
                    {
                        Touch l_Touch = p_a_Touches[i];
                        // Only Moved touches with a stored position contribute. Began or Stationary
                        // touches, and ones with none stored yet, give a zero delta.
                        a_DeltaPos[i] = l_Touch.phase == TouchPhase.Moved && m_a_LastTouchPos != null && i < m_a_LastTouchPos.Length ? l_Touch.position - m_a_LastTouchPos[i] : Vector2.zero;
                    }
                    // Update last frame's touch position/Mouse state //
                    m_a_LastTouchPos = Array.ConvertAll(p_a_Touches, e => e.position);

                    // Handle multitouch //
                    if (i_NumTouchPoints >= 2)
                    {
                        // Calculate pivot/focus point, based on each finger's respective position //
                        Vector2 l_CenterPos = Vector2.zero;
                        Array.ForEach(p_a_Touches, e => l_CenterPos += e.position);

                        l_CenterPos /= i_NumTouchPoints;

                        // Calculate average finger distance from the "centre of screen" position //
                        float l_f_Radius = 0;
                        // This is the sum of the distances from the centre, not their mean.
                        Array.ForEach(p_a_Touches, e => l_f_Radius += (e.position - l_CenterPos).magnitude);

                        // Calculate projection vector between touch point displacement vector and radius vector //
                        // Dot product returns the product of both vector magnitudes only if they are parallel //
                        // Simply put, it's only this size if our delta vector is pointing NOT toward, but AWAY from the center, ie. zooming out //
                        float this_frame_vector_sum = 0.0f;
                        for (int i = 0; i < i_NumTouchPoints; ++i)
                        {
                            Touch l_Touch = p_a_Touches[i];
                            this_frame_vector_sum += Vector3.Dot(a_DeltaPos[i], l_Touch.position - l_CenterPos);
                        }

                        // Calculate approximated zoom ratio, with sensitivity around average finger distance //
                        // The closer the user's fingers, the large the ratio, and vice-versa //
                        this_frame_vector_sum = this_frame_vector_sum * i_NumTouchPoints / l_f_Radius / l_f_Radius;

                        // Fire on Zoom event //
                        float f_deltaZoom = 1.0f + this_frame_vector_sum;
                        b_Handled = b_Handled || m_Listener.OnScale(f_deltaZoom, l_CenterPos);


                        // Calculate rotation ratio, with sensitivity around average finger distance //
                        // The closer the user's fingers, the large the ratio, and vice-versa //
                        this_frame_vector_sum = 0f;
                        for (int i = 0; i < i_NumTouchPoints; ++i)
                        {
                            // In y-up screen space, counterclockwise motion gives a negative z.
                            this_frame_vector_sum += Vector3.Cross(a_DeltaPos[i], p_a_Touches[i].position - l_CenterPos).z;
                        }

                        this_frame_vector_sum = this_frame_vector_sum * i_NumTouchPoints / l_f_Radius / l_f_Radius;
                        // Radians within ±π/2. Example: the 0.1 example turned counterclockwise
                        // gives atan(-0.1) ≈ -0.0997.
                        this_frame_vector_sum = Mathf.Atan(this_frame_vector_sum);

                        // Fire on rotation event //
                        b_Handled = b_Handled || m_Listener.OnRotate(this_frame_vector_sum, l_CenterPos);
                    }
                    // Any number of touch points, either single or multitouch //
                    if (Input.GetMouseButton(1))
                    {
                        // On the first down frame the position is only recorded, since the stored
                        // one may be stale.
                        bool b_NotFirstFrameBeingDown = !Input.GetMouseButtonDown(1);

                        Vector2 l_RotDelta = Input.mousePosition - m_LastMousePos;
                        m_LastMousePos = Input.mousePosition;

                        if (b_NotFirstFrameBeingDown)
                        {
                            // This passes a pixel x delta, not radians as the touch path does.
                            b_Handled = b_Handled || m_Listener.OnRotate(l_RotDelta.x, Input.mousePosition);
                        }
                    }
                    Vector2 l_DeltaPos = Vector2.zero;
                    // Pan event only valid when every touch moved, or the mouse button is held beyond its first frame //
                    bool b_PanValid = false;
                    if (i_NumTouchPoints > 0)
                    {
                        // One non-moving finger blocks the pan. The delta is the mean over all
                        // touches.
                        b_PanValid = Array.TrueForAll(p_a_Touches, e => e.phase == TouchPhase.Moved);
                        Array.ForEach(a_DeltaPos, d => l_DeltaPos += d);
                        l_DeltaPos /= i_NumTouchPoints;
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        b_PanValid = !Input.GetMouseButtonDown(0);
                        l_DeltaPos = Input.mousePosition - m_LastMousePos;
                        m_LastMousePos = Input.mousePosition;
                    }

                    if (b_PanValid)
                    {
                        b_Handled = b_Handled || m_Listener.OnPan(l_DeltaPos);
                    }

                    break;
            }
            return b_Handled;
        }
        #endregion
    }



}
