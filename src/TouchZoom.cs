/*
 * Changes this camera's field of view with a two-finger pinch or the mouse scroll wheel and clamps
 * it to focalLimit each frame. A pinch counts only when both fingers move in roughly opposite
 * directions. Their change in separation along the line between them becomes a fov step and a
 * speed. Without input, ProcessVelocity keeps zooming at that speed, which decays by
 * velocityFactor each frame until it falls below minSpeed. Per-finger motion comes from touches
 * stored at the end of the previous Update and matched by fingerId.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class TouchZoom : MonoBehaviour
{
	float startDistance = -1;  // less than zero to indicate it not a two-finger zooming operation
    public float defaultFocal = 60;
	public float zoomSpeed = 1.0f;
	public Limit focalLimit = new Limit(20.0f, 90.0f);

	// this part handle the velocity
	public float velocityFactor = 0.8f;
	public float minSpeed = 0.01f;
	
	/// <summary>
	/// Working fov, written to the camera after clamping; reset to defaultFocal on every enable.
	/// </summary>
	private float currentFocal;
	/// <summary>
	/// Zoom rate in fov units per second from the last input frame; it drives the inertia.
	/// </summary>
	private float currentSpeed;

	List<Touch> previousTouches = new List<Touch>();

	public float scrollWheelSensitivity = 1.0f;

	void Start()
	{
	
	}
	
	void OnEnable()
	{
		initFocal();
	}
	
	void initFocal()
	{
        currentFocal = defaultFocal;
		currentSpeed = 0;
	}
	
	void Update()
	{
		// detect if two fingers are used and the angle correct then zoom occur
		if (Input.touchCount == 2)
		{
            Process2Input();
		}
        else if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // A positive scroll lowers fov (zooms in). Dividing by deltaTime turns the step into a
            // per-second speed, which ProcessVelocity later multiplies by deltaTime.
            currentSpeed = scrollWheelSensitivity * Input.GetAxis("Mouse ScrollWheel");
            currentFocal -= currentSpeed;
            currentSpeed /= Time.deltaTime;
        }
		else
		{
			startDistance = -1;
			ProcessVelocity();
		}
		
		// The clamp leaves currentSpeed untouched, so inertia keeps decaying while the fov is
		// pinned at a limit.
		currentFocal = focalLimit.Clamp(currentFocal);
		camera.fov = currentFocal;
	
		UpdatePreviousTouch();
	}

    void Process2Input()
    {
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];

        Vector2 touchDir0 = EstimatedTouchDeltaPosition(touchOne).normalized;
        Vector2 touchDir1 = EstimatedTouchDeltaPosition(touchTwo).normalized;

        float dotRes = Vector2.Dot(touchDir0, touchDir1);
        // Below -0.7 means the fingers' directions are more than about 134 degrees apart. A finger
        // that has not moved has a zero direction and a dot of 0, so no zoom occurs.
        if (dotRes < -0.7f)
        {
            if (startDistance < 0)
            {
                startDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            }
            ProcessFocal2();
        }
    }

	void ProcessFocal2() 
    {
        Vector2 dir = Input.GetTouch(0).position - Input.GetTouch(1).position;
        dir.Normalize();
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];

        Vector2 touch0Delta = EstimatedTouchDeltaPosition(touchOne);
        Vector2 touch1Delta = EstimatedTouchDeltaPosition(touchTwo);

        // dir points from finger 1 to finger 0, so spreading the fingers makes del positive and
        // lowers fov (zooms in); pinching them together does the opposite.
        float del = Vector2.Dot(touch0Delta, dir);
        del -= Vector2.Dot(touch1Delta, dir);
        
        float magnitude = new Vector2(Screen.width, Screen.height).magnitude;
        // A spread of half the screen diagonal changes fov by one focalLimit.Range.
        currentSpeed = del / (magnitude*0.5f) *focalLimit.Range;
        currentFocal -= currentSpeed;
        currentSpeed /= Time.deltaTime;
    }

	void ProcessFocal()
	{
        Vector2 dir = Input.GetTouch(0).position - Input.GetTouch(1).position;
        dir.Normalize();
		float delP = Vector2.Dot(EstimatedTouchDeltaPosition(Input.GetTouch(0)), dir);
        delP -= Vector2.Dot(EstimatedTouchDeltaPosition(Input.GetTouch(1)), dir);
        
        float magnitude = new Vector2(Screen.width, Screen.height).magnitude;
        delP /= magnitude;
        currentFocal -= delP * zoomSpeed * 100 * Time.deltaTime;
	}
	
	void ProcessVelocity()
	{
		// Once the speed is below minSpeed it is zeroed, so the inertia stops exactly.
		if (Mathf.Abs(currentSpeed) < minSpeed)
		{
			currentSpeed = 0;
			return;
		}
		// Decay is per frame, not per second: with 0.8 the speed roughly halves after three frames
		// (0.8³ ≈ 0.51), whatever the frame rate.
		currentSpeed *= velocityFactor;
		currentFocal -= currentSpeed * Time.deltaTime;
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
	
}
