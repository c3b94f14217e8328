/*
 * Turns this object while one finger or the left mouse button is held. It uses the offset from the
 * press point rather than per-frame motion, so holding still away from that point keeps rotating
 * at a rate proportional to the offset. Pitch is clamped by yLimit and yaw wraps into [0, 360)
 * through Mathf.Repeat. InitCameraRotation sets both the transform and the stored angles, so
 * Update continues from them.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Camera/Touch Look Mouse")]
public class TouchLookMouse : MonoBehaviour
{
	Vector2 startPoint;
	public Limit yLimit = new Limit(-80.0f, 80.0f);
	Vector2 cameraRotation = new Vector2();
	
	
	public float xSpeed = 30.0f;
	public float ySpeed = 30.0f;

	
	void Start()
	{
	
	}
	
	void OnEnable()
	{
	
	}
	
	void Update()
	{
		Vector2 deltaPos = new Vector2(0, 0);
		
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				startPoint = touch.position;
			}
			else
			{
				// For example, a finger held 200 px right of the start point on a 1000-wide screen
				// with xSpeed 30 at 60 fps gives 200*30*(1/60)/1000 = 0.1° per frame.
				deltaPos = touch.position - startPoint;
			}
		}
		
		// Checked after touch, so when the mouse button is held its offset replaces any touch
		// offset for this frame.
		if (Input.GetMouseButtonDown(0))
		{
			startPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		else if (Input.GetMouseButton(0))
		{
			deltaPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - startPoint;
		}
		
		cameraRotation.y = yLimit.Clamp(cameraRotation.y - deltaPos.y * ySpeed * Time.deltaTime / Screen.height);
		cameraRotation.x = Mathf.Repeat(cameraRotation.x + deltaPos.x * xSpeed * Time.deltaTime / Screen.width, 360);
		
		Quaternion rot = Quaternion.Euler(cameraRotation.y, cameraRotation.x, 0);
		transform.localRotation = rot;
	}

	public void InitCameraRotation(Vector2 rot) 
	{
		Quaternion newRot = Quaternion.Euler(rot.y, rot.x, 0);
		transform.localRotation = newRot;
		cameraRotation = rot;
	}
	
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360.0F)
			angle += 360.0F;
		if (angle > 360.0F)
			angle -= 360.0F;
		return Mathf.Clamp(angle, min, max);
	}
}
