/*
 * Whenever the screen size changes, sets the camera's pixel rectangle from a UI rect, mapped to
 * native coordinates through uiManager when one is set.
 */
using UnityEngine;

// **************
// MAIN CLASS
// **************
[ExecuteInEditMode()]
[RequireComponent (typeof (Camera))]
public class TelletiaCameraViewport : MonoBehaviour
{
	public TelletiaUiRect area;
	public TelletiaUiManager uiManager;
	
	private Vector2 		currentScreenSize = Vector2.zero;
	
	// Start
	void Start () 
	{	
	}
	
	// Update
	void Update() 
	{
		// Recalculate viewport rect
		if (currentScreenSize.x != Screen.width || currentScreenSize.y != Screen.height)
		{
			Rect cameraRect = area.uiRect;
			
			if (uiManager != null) {
				cameraRect = uiManager.mapToNativeCoord (area).uiRect;
			}
			
			// Flips y from top-based to bottom-based: on a 600-high screen, y 100 with height 200
			// becomes 300.
			cameraRect.y = Screen.height - cameraRect.y - cameraRect.height;

			camera.pixelRect = cameraRect;
			
			currentScreenSize = new Vector2 (Screen.width, Screen.height);
		}
	}
}
