using UnityEngine;

/// <summary>
/// Camera placement manager -- useful when you want to display a scene in the specified screen area (within the full screen).
/// An example use of this script is to create a mini-map showing a nearby region of your game world.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so br.y is the bottom edge. Example: tl (100,600) and br
			// (500,200) on a 1000x800 screen give (0.1, 0.25, 0.4, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);
			// Orthographic size follows the region's height, so fullSize applies when the region
			// fills the screen.
			float size = fullSize * rect.height;

			// Assign only on change, since this runs every frame, also in edit mode.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
