/*
 * Orbits the camera around `target` at a set distance. One-finger drags and left-mouse drags
 * rotate it, and two-finger pinches and the scroll wheel change the distance. `cameraPosition`
 * holds yaw in x and pitch in y, in degrees. Each `Update` applies input to it and to `distance`,
 * rebuilds the transform from those two values, and derives `cameraVelocity` from the frame's
 * change so the camera keeps coasting after release. Touch deltas come from comparing this frame's
 * touches with a copy saved at the end of the previous frame, so `UpdatePreviousTouch` has to run
 * on every exit from `Update`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Telletia/Camera/TouchOrbit")]
[RequireComponent(typeof(Camera))]
public class CameraTouchOrbit : MonoBehaviour
{

    public Transform target;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    public float zoomSpeed = 1.0f;
    public float TouchZoomScale = 1.0f;
    public Limit distanceLimit = new Limit(10, 500);
    public float maxZoomSpeed = 50.0f;
    public float minVelocity = 0.01f;
    public float velocityFactor = 0.9f;

    public Vector2 cameraPosition = new Vector2(45f, 10.0f);
    public float distance = 10.0f;
    private Vector2 oldCameraPosition;
    private Vector2 cameraVelocity = new Vector2(0, 0);
    private Vector3 oldPos;
    public bool drawZones = true;

    public List<IgnoreItem> ignoreZones = new List<IgnoreItem>();

    void Start() { }

    void OnEnable()
    { initCameraPostion(); }

    void initCameraPostion()
    {
        // Pitch becomes the Euler X angle and yaw the Y angle, and the camera sits `distance`
        // units back along the rotated -Z from the target, so it faces it. Copying into
        // `oldCameraPosition` keeps the first velocity sample at zero.
        Quaternion rotation = Quaternion.Euler(cameraPosition.y, cameraPosition.x, 0);
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
        transform.rotation = rotation;
        transform.position = position;
        oldCameraPosition = cameraPosition;
    }

    void Update()
    {

        //input touch
        if (Input.touchCount > 0)
        {
            // Screen Y is flipped so the zones get a top-left origin. If any zone holds the
            // pointer, the frame's input is dropped, the transform and velocity stay as they were,
            // and only the touch snapshot is refreshed.
            if (ignoreZones.TrueForAll(obj => !obj.isInRect(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) == false)
            {
                UpdatePreviousTouch();
                return;
            }

            //one touch to rotate
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
				Touch touch = Input.GetTouch(0);
                // Deltas are divided by screen size, so a drag across the full width adds `xSpeed`
                // degrees of yaw (250 by default) at any resolution. An upward drag lowers the
                // pitch value.
                Vector2 touchDeltaPosition = EstimatedTouchDeltaPosition(touch);

                //one touch to rotate
                // 1:1 touch movement to screen res
                cameraPosition.x += touchDeltaPosition.x * xSpeed / Screen.width;
                cameraPosition.y -= touchDeltaPosition.y * ySpeed / Screen.height;
            }

            //two touch inputs
            if (Input.touchCount == 2)
                Process2Input();

            //velocity
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)
                applyVelocity();
        }
        //mouse
        else if (target && Input.GetMouseButton(0))
        {
            Vector2 ScreenPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            if (ignoreZones.TrueForAll(obj => !obj.isInRect(ScreenPos)) == false)
            {
                UpdatePreviousTouch();
                return;
            }

            cameraPosition.x += Input.GetAxis("Mouse X") * xSpeed / Screen.width;
            cameraPosition.y -= Input.GetAxis("Mouse Y") * ySpeed / Screen.height;
        }
        else if (target && Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Scrolling up shrinks the distance, and `distanceLimit.Clamp` keeps it within the
            // limit.
            distance -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
            distance = distanceLimit.Clamp(distance);
        }
        else if (target)
        {
            //auto velocity
            applyVelocity();
        }

        // The pose is rebuilt every frame from `cameraPosition` and `distance`, so each input
        // branch only has to change those values.
        Quaternion rotat = Quaternion.Euler(cameraPosition.y, cameraPosition.x, 0);
        Vector3 pos = rotat * new Vector3(0.0f, 0.0f, -distance) + target.position;

        transform.rotation = rotat;
        transform.position = pos;

        Vector2 deltaPosition = cameraPosition - oldCameraPosition;
        // While coasting, `applyVelocity` moves by velocity × deltaTime × `velocityFactor`, so the
        // next sample is velocity × 0.9. For example, 10 becomes 9, then 8.1, until an axis drops
        // to `minVelocity` or below and stops.
        cameraVelocity = deltaPosition / Time.deltaTime;

        oldCameraPosition = cameraPosition;

        UpdatePreviousTouch();
    }

    void Process2Input()
    {
        Touch touch0 = Input.touches[0];
        Touch touch1 = Input.touches[1];

        Vector2 delta0 = EstimatedTouchDeltaPosition(touch0).normalized;
        Vector2 delta1 = EstimatedTouchDeltaPosition(touch1).normalized;

        // A value below -0.7 means the fingers are moving in roughly opposite directions, more
        // than about 134 degrees apart. A finger with no previous position normalises to zero,
        // which gives 0 and no zoom.
        float CosTheta = Vector2.Dot(delta0, delta1);

        if (CosTheta < -0.7f)
        {
            //zoom
            TouchZoom2();
        }
    }

    //2 touch inputs
    void TouchZoom2()
    {
        //direction between the two, then scale it
        Vector2 direction = Input.GetTouch(0).position - Input.GetTouch(1).position;
        direction.Normalize();

        Touch touch0 = Input.touches[0];
        Touch touch1 = Input.touches[1];

        Vector2 touchDeltaPosition0 = EstimatedTouchDeltaPosition(touch0);
        Vector2 touchDeltaPosition1 = EstimatedTouchDeltaPosition(touch1);

        // `direction` points from finger 1 to finger 0, so the difference is positive when the
        // fingers spread apart, and the distance then decreases.
        float dot = Vector2.Dot(touchDeltaPosition0, direction);
        dot = dot - Vector2.Dot(touchDeltaPosition1, direction);

        Vector2 screenDimensions = new Vector2(Screen.width, Screen.height);
        float screenLength = screenDimensions.magnitude;

        // On a 1920×1080 screen the half diagonal is about 1101 pixels. Two fingers each moving 55
        // pixels apart give dot 110, zoomDot about 0.1, and a step of 0.1 × `TouchZoomScale` ×
        // `distanceLimit.Range`.
        float zoomDot = (dot / (screenLength * 0.5f));

        float zoomAmount = zoomDot * TouchZoomScale * distanceLimit.Range;

        distance -= zoomAmount;
        distance = distanceLimit.Clamp(distance);
    }

    void applyVelocity()
    {
        if (Mathf.Abs(cameraVelocity.x) > minVelocity)
            cameraPosition.x += cameraVelocity.x * Time.deltaTime * velocityFactor;

        if (Mathf.Abs(cameraVelocity.y) > minVelocity)
            cameraPosition.y += cameraVelocity.y * Time.deltaTime * velocityFactor;
    }

    /// <summary>
    /// Shifts the angle by 360 at most once before clamping, so -400 becomes -40 before
    /// `Mathf.Clamp`.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    private List<Touch> previousTouches = new List<Touch>();

    //estimate a touch delta position
    Vector2 EstimatedTouchDeltaPosition(Touch touchInput)
    {
        // Touches are matched by `fingerId` against last frame's snapshot. A finger that was not
        // down then yields a zero delta rather than a jump.
        int touchIndex = previousTouches.FindIndex(obj => obj.fingerId == touchInput.fingerId);

        if (touchIndex != -1)
        {
            return touchInput.position - previousTouches[touchIndex].position;
        }

        return Vector2.zero;
    }

    void UpdatePreviousTouch()
    {
        if (Input.touchCount > 0)
        {
            //copy current touches
            previousTouches = new List<Touch>(Input.touches);
        }
        else
        {
            previousTouches.Clear();
        }
    }

    void OnGUI()
    {
    }
}
