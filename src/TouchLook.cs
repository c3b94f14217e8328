/*
 * Rotates this object from one-finger drags or left-mouse drags, keeping yaw in cameraPosition.x
 * and pitch in cameraPosition.y and rebuilding the rotation from them every frame. Finger motion
 * is measured against the touches saved at the end of the previous Update, matched by fingerId.
 * Each frame's angle change divided by frame time becomes cameraVelocity. applyVelocity adds that
 * velocity back, scaled by velocityFactor, when the finger lifts or no input is held, so a swipe
 * keeps turning. Enabling the component or calling initCameraPostion resets the rotation and the
 * velocity baseline.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Telletia/Camera/Touch Look")]
public class TouchLook : MonoBehaviour
{
	/// <summary>
	/// Angles from the previous frame, subtracted from the current ones to get cameraVelocity.
	/// </summary>
	Vector2 oldCameraPosition;
	Vector3 oldPos;

	public Vector2 speedTouch = new Vector2(280.0f, 250.0f);
	public Vector2 speedMouse = new Vector2(280.0f, 250.0f);
	
	public Limit yLimit = new Limit(-80.0f, 80.0f);
	public float minVelocity = 0.01f;
	public float velocityFactor = 0.9f;
    public Vector2 cameraPosition = new Vector2(45.0f, 10.0f);

    Vector2 cameraVelocity = new Vector2(0.0f, 0.0f);
    List<Touch> previousTouches = new List<Touch>();
	void Start()
	{
	
	}
	
	void OnEnable()
	{
        initCameraPostion();
	}

    public void initCameraPostion() 
    {
        Quaternion rot = Quaternion.Euler(cameraPosition.y, cameraPosition.x, 0);
        this.transform.rotation = rot;
        // Syncing the baseline stops the next Update from reading the jump to the new angles as
        // velocity.
        oldCameraPosition = cameraPosition;
    }

    public void initCameraPostion(Vector2 rot)
    {
        cameraPosition = rot;
        initCameraPostion();
    }

	void Update()
	{
        //Control camera with touch
        if (Input.touchCount > 0)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Touch touch = Input.GetTouch(0);
                    Vector2 touchDeltaPosition = EstimatedTouchDeltaPosition(touch);
                    // Pixel deltas are scaled by screen size, so a 540-pixel drag across a
                    // 1080-wide screen with speedTouch.x 280 turns yaw by 140 degrees; dragging
                    // right lowers yaw.
                    cameraPosition.x -= touchDeltaPosition.x * speedTouch.x / Screen.width;
                    cameraPosition.y += touchDeltaPosition.y * speedTouch.y / Screen.height;
                }
            }

            if (Input.touchCount == 1)
            {
                // On the frame the finger lifts, inertia is applied instead of drag motion.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    applyVelocity();
                }
            }
        }//Control camera with mouse
        else if (Input.GetMouseButton(0))
        {
            cameraPosition.x -= Input.GetAxis("Mouse X") * speedMouse.x / Screen.width;
            cameraPosition.y += Input.GetAxis("Mouse Y") * speedMouse.y / Screen.height;
        }
        else
        {
            // With no input, the last velocity keeps turning the camera. Velocity is recomputed
            // from that motion, so it shrinks by velocityFactor each frame: 100°/s becomes 90°/s,
            // then 81°/s, until it drops below minVelocity.
            applyVelocity();
        }

		// Only pitch is clamped; yaw is never wrapped and can grow without bound.
		cameraPosition.y = yLimit.Clamp(cameraPosition.y);
        Quaternion newRot = Quaternion.Euler(cameraPosition.y, cameraPosition.x, 0);

        transform.localRotation = newRot;
		
		Vector2 camDelta = cameraPosition - oldCameraPosition;
		cameraVelocity = camDelta / Time.deltaTime;
	
		oldCameraPosition = cameraPosition;
		
		// Must run last, so the next frame's deltas compare against this frame's touches.
		UpdatePreviousTouch();
	}
	
	void LogTouch(Touch touchInput, string TouchName)
	{
		Debug.Log("***********************");
		Debug.Log("Debug Touch : " + TouchName );
		Debug.Log("Position      : " + touchInput.position.ToString("G5"));
		Debug.Log("DeltaPosition : " + touchInput.deltaPosition.ToString("G5"));
		Debug.Log("DetaTime      : " + touchInput.deltaTime.ToString("G5"));
		Debug.Log("EstimatePos   : " + (touchInput.deltaPosition * Time.deltaTime / touchInput.deltaTime).ToString("G5"));
		Debug.Log("TapCount      : " + touchInput.tapCount);
		Debug.Log("FingerId      : " + touchInput.fingerId);
		Debug.Log("TouchPhase    : " + touchInput.phase.ToString());
		Debug.Log("***********************");
	}
	
	Vector2 EstimatedTouchDeltaPosition(Touch touchInput)
	{
		// A finger with no entry from the previous frame, such as one that just touched down,
		// gives a zero delta.
		int indx = previousTouches.FindIndex(obj => obj.fingerId == touchInput.fingerId);
		if (indx != -1)
		{		
			return touchInput.position - previousTouches[indx].position;
		}
		return Vector2.zero;
	}
	
	void UpdatePreviousTouch()
	{
		if (Input.touchCount > 0)
			previousTouches = new List<Touch>(Input.touches);
		else
			previousTouches.Clear();
	}
	
	void applyVelocity()
	{
		if (Mathf.Abs(cameraVelocity.x) > minVelocity)
		{
			cameraPosition.x += cameraVelocity.x * Time.deltaTime * velocityFactor;
		}
		if (Mathf.Abs(cameraVelocity.y) > minVelocity)
		{
			cameraPosition.y += cameraVelocity.y * Time.deltaTime * velocityFactor;
		}
	}

	static float ClampAngle(float angle, float min, float max)
	{
		// Moves an angle by at most one turn before clamping; for example, 370 becomes 10.
		if (angle < -360.0F)
			angle += 360.0F;
		if (angle > 360.0F)
			angle -= 360.0F;
		return Mathf.Clamp(angle, min, max);
	}
}
