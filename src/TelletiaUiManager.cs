/*
 * Computes the scale that maps a GUI laid out at a design size onto the real screen, and applies
 * it to the IMGUI matrix. MyScreenCustomSize chooses the design size from the autorotation mode
 * and the current orientation. Each scaling member divides the screen size by that design size per
 * axis. With keepAspectRatio, the smaller factor is used on both axes. setUiMatrix scales around
 * the anchor pivot, while mapToNativeCoord and mapToNativeSize turn scaled-space points, rects and
 * sizes back into native pixels.
 */
using UnityEngine;

/**************/
/* Read me!!! */
/**************/

/*
* This file is an easy GUI creation.
* Choose a script and put it on your Camera.
* 
* Design your GUI with a predefined Area and keep it in the physical screen area
*/



[AddComponentMenu("Telletia/GUI/Scaled UI Manager")]
public class TelletiaUiManager : MonoBehaviour {

	public enum TelletiaAutorotationSupport {
		DoNothing,
		AutoSwitchSize,
		UseCustomSize
	};
	
	public bool useScaledUI = false;
	
	public TextAnchor uiAnchor;
	
	[InspectorTooltip("Defaut screen size for \"Do Nothing\" and  the Landscape Mode in Auto and Custom")]
	public Vector2 screenCustomSize;
	
	[InspectorTooltip("Screen size in Portrait for \"UseCustomSize\" mode")]
	[ShowInInspectorIfEnum("autorotationSupport",TelletiaAutorotationSupport.UseCustomSize)]
	public Vector2 screenCustomSize2;
	
	public bool keepAspectRatio = true;
	
	[InspectorTooltip("Auto Rotation Mode for this Object (in Auto, the resolution is in landscape mode")]
	public TelletiaAutorotationSupport autorotationSupport = TelletiaAutorotationSupport.AutoSwitchSize;
	
	// Use this for initialization
	void Start () {	
	}
	
	public void setUiMatrix() {
		if(useScaledUI) {
			// When useScaledUI is false nothing is applied and GUI.matrix is left unchanged.
			setUiMatrix(MyScreenCustomSize,keepAspectRatio,uiAnchor);
		}
	}
	
	void setUiMatrix(Vector2 customSize, bool aspectRatio, TextAnchor anchor) {
		
		// Example: a 2048x1536 screen with a 1024x768 design size gives a factor of 2 on each
		// axis.
		Vector2 screenScaling = new Vector2(Screen.width/customSize.x,Screen.height/customSize.y);
		
		if(aspectRatio) {
			// A uniform scale by the smaller factor keeps the whole design area on screen:
			// 1920x1080 over 1024x768 gives 1.875 and 1.40625, so 1.40625 is used.
			float ratio = Mathf.Min(screenScaling.x,screenScaling.y);
			screenScaling = new Vector2(ratio,ratio);
		}
		
		// The scale composes with whatever GUI.matrix already holds.
		GUIUtility.ScaleAroundPivot(screenScaling,getPivotPoint(anchor));
	}
	
	// Return the Pivot position in scaled resolution
	Vector2 getPivotPoint(TextAnchor anchor) {
		// The pivot is taken on the native screen size, so that anchor point stays fixed while
		// everything else scales toward or away from it.
		return TelletiaUiRect.getAnchor(anchor,new Vector2(Screen.width,Screen.height));
	}
	
	public Vector2 ScaledScreenSize {
		get {
			Vector2 screenScaling = new Vector2(Screen.width/MyScreenCustomSize.x,Screen.height/MyScreenCustomSize.y);
		
			if(keepAspectRatio) {
				float ratio = Mathf.Min(screenScaling.x,screenScaling.y);
				screenScaling = new Vector2(ratio,ratio);
			}
			
			// Returns the design-space extent that covers the whole screen. With the aspect kept,
			// 1920x1080 over 1024x768 gives about 1365x768.
			return new Vector2(Screen.width/screenScaling.x,Screen.height/screenScaling.y);
		}
	}
	
	public Vector2 mapToNativeCoord(Vector2 _point) {
		Vector2 screenScaling = new Vector2(Screen.width/MyScreenCustomSize.x,Screen.height/MyScreenCustomSize.y);
		
		if(keepAspectRatio) {
			float ratio = Mathf.Min(screenScaling.x,screenScaling.y);
			screenScaling = new Vector2(ratio,ratio);
		}
		
		Vector2 anchorOffset = TelletiaUiRect.getAnchor(uiAnchor,MyScreenCustomSize);
		
		// Moves the pivot to the origin, scales, then moves it back, which is the same transform
		// setUiMatrix applies to the GUI.
		return (Vector2)(
			Matrix4x4.TRS(getPivotPoint(uiAnchor),Quaternion.identity,screenScaling)*
			Matrix4x4.TRS(-getPivotPoint(uiAnchor),Quaternion.identity,Vector3.one))
			.MultiplyPoint3x4(_point);
	}
	
	public Rect mapToNativeCoord(Rect _rect) {
		// Only the min and max corners are mapped; with positive factors they stay ordered.
		Vector2 mapUpperPoint= mapToNativeCoord(new Vector2(_rect.xMin,_rect.yMin));
		Vector2 mapLowerPoint = mapToNativeCoord(new Vector2(_rect.xMax,_rect.yMax));
		
		return Rect.MinMaxRect(mapUpperPoint.x,mapUpperPoint.y,mapLowerPoint.x,mapLowerPoint.y);
	}
	
	public TelletiaUiRect mapToNativeCoord(TelletiaUiRect _rect) {
		// Offset and size are scaled as lengths with no pivot translation, while the anchor and
		// alignment are copied unchanged.
		return new TelletiaUiRect() {
			anchorOffset = mapToNativeSize(_rect.anchorOffset),
			autoAlign = _rect.autoAlign,
			size = mapToNativeSize(_rect.size),
			uiAnchor = _rect.uiAnchor};
	}
	
	public Vector2 mapToNativeSize(Vector2 _point) {
		Vector2 screenScaling = new Vector2(Screen.width/MyScreenCustomSize.x,Screen.height/MyScreenCustomSize.y);
		
		if(keepAspectRatio) {
			float ratio = Mathf.Min(screenScaling.x,screenScaling.y);
			screenScaling = new Vector2(ratio,ratio);
		}
		
		// Applies scale only, so it suits lengths and offsets rather than positions.
		return Vector2.Scale(_point,screenScaling);
	}
	
	public Vector2 ScaleFactor {
		get {
			Vector2 screenScaling = new Vector2(Screen.width/MyScreenCustomSize.x,Screen.height/MyScreenCustomSize.y);
			
			if(keepAspectRatio) {
				float ratio = Mathf.Min(screenScaling.x,screenScaling.y);
				screenScaling = new Vector2(ratio,ratio);
			}
			// TelletiaGuiText multiplies font sizes by the y component of this factor.
			return screenScaling;
		}
	}
	
	// Utils
	public Vector2 MyScreenCustomSize {
		get {
			switch(autorotationSupport) {
			case TelletiaAutorotationSupport.DoNothing:
				return screenCustomSize;
			// Any orientation other than LandscapeLeft or LandscapeRight swaps the width and
			// height of screenCustomSize.
			case TelletiaAutorotationSupport.AutoSwitchSize:
				// Check Screen Orientation
				if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) {
					// Return default screen custom size
					return screenCustomSize;
				} else {
					// Return inverted values
					return new Vector2(screenCustomSize.y,screenCustomSize.x);
				}
				
			// Any orientation other than LandscapeLeft or LandscapeRight uses screenCustomSize2
			// instead.
			case TelletiaAutorotationSupport.UseCustomSize:
				// Check Screen Orientation
				if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) {
					// Return default screen custom size
					return screenCustomSize;
				} else {
					// Return the portrait custom size
					return screenCustomSize2;
				}
			default:
				// Nothing to do
				return screenCustomSize;
			}
		}
	}
}
