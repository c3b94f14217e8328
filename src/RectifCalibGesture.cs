/*
 * Moves this object's local position from touch gestures so a user can adjust it relative to a
 * camera. A scroll pans it in the camera's right/up plane, and a pinch moves it along the camera's
 * forward axis. OnGUI hands each event to the multitouch detector first and passes it to the
 * single-touch detector only when the first returns false. The detectors then call the listener
 * methods. Start creates both detectors, so it must run before OnGUI uses them.
 */
using UnityEngine;
using Android.Views;

/// <summary> Permet à un utilisateur de calibrer la pose relative entre la caméra de vue spectatrice et la caméra VST. </summary>
public class RectifCalibGesture : MonoBehaviour, GestureDetector.OnGestureListener, MultitouchGestureDetector.OnMultitouchGestureListener
{
	public float Speed = 10.0f;
	public Camera m_Camera;
	public float PanMultiplier = 0.01f;
	public float ScaleMultiplier = 1.0f;
	private GestureDetector m_GestureDetector;
	private MultitouchGestureDetector m_MultitouchGestureDetector;
	private Vector3 lastLocalPosition;
	// Use this for initialization
	
	void Start () {
		m_GestureDetector = new GestureDetector (this, this);
		m_MultitouchGestureDetector = new MultitouchGestureDetector (this, this);
	}
	
	public void Activate()
	{
		enabled = true;
	}

	public void Dectivate()
	{
		enabled = false;
	}
	
	void OnEnable() 
	{
	}
	
	void OnDisable() 
	{
	}
	
	public void RemiseAZero(){
		Debug.Log("RAZ");
		
		this.transform.localPosition= new Vector3(0,0,0);
		this.transform.localRotation=Quaternion.Euler(0,0,0);
		
	}
	
	void OnGUI() {
		Event e = Event.current;

		bool UseEvent = false;
		UseEvent = UseEvent || m_MultitouchGestureDetector.OnTouchEvent (e, Input.touches);
		UseEvent = UseEvent || m_GestureDetector.OnTouchEvent (e);
	}
	public bool OnDown (Event e) {
		// OnScroll offsets from this snapshot rather than the current position, so its distance
		// acts as a total since touch down.
		lastLocalPosition = this.transform.localPosition;
		return false;
	}
	
	public bool OnFling (Event e1, Event e2, Vector2 velocity) {
		return false;
	}
	
	public void OnLongPress (Event e) {
		
	}
	
	public bool OnScroll (Event e1, Event e2, Vector2 distance) {
		if (e1 == null) {
			return false;
		}
		// Camera axes are turned into this transform's local space so the pan follows the camera's
		// screen axes.
		this.transform.localPosition = this.lastLocalPosition
			+ this.PanMultiplier * (
				-distance.x * this.transform.InverseTransformDirection (this.m_Camera.transform.right)
				+ distance.y * this.transform.InverseTransformDirection (this.m_Camera.transform.up));
		
		return true;
	}
	
	public void OnShowPress (Event e) {
		
	}
	
	public bool OnSingleTapUp (Event e) {
		return false;
	}
	
	public bool OnPan (Vector2 distance) {
		return false;
	}
	
	public bool OnRotate (float angle, Vector2 pivot) {
		return false;
	}
	
	public bool OnScale(float ratio, Vector2 pivot) {
		
		// Example: ratio 2 gives (1/2 - 1) = -0.5, so forward * ScaleMultiplier * 0.5 is added; a
		// ratio below 1 moves it backward.
		this.transform.localPosition -= this.transform.InverseTransformDirection (this.m_Camera.transform.forward) 
			* this.ScaleMultiplier * ((1.0f / ratio) - 1);
		
		
		return true;
	}
}
