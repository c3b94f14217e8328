using UnityEngine;
using System.Collections.Generic;
using System;

/**************/
/* Read me!!! */
/**************/

/*
* This file is an easy GUI creation.
* Choose a script and put it on your Camera.
* 
* To display a text GUI
*/


[AddComponentMenu("Telletia/GUI/Gui Text")]
public class TelletiaGuiText : MonoBehaviour {

	public int guiDepth=0;
	
	// Font configuration
	public GUISkin skin;
	public string useStyle = "Box";
	
	// Background Texture
	public bool useBackground = false;
	public Texture background = null;
	public Color backgroundColor = Color.black;
	public ScaleMode imageScaleMode = ScaleMode.ScaleToFit;
	private Texture2D backgroundTex = null;
	
	public bool useTextBackground = false;
	public Texture textBackground = null;
	public Color textBackgroundColor = Color.black;
	public ScaleMode textImageScaleMode = ScaleMode.ScaleToFit;
	private Texture2D textBackgroundTex = null;
	
	public TextAsset Text;
	
	[HideInInspector]
	public string stringText = string.Empty;
	
	// GUI Position
	public TelletiaUiRect area;
	public bool autoFitWidth;
	public bool autoFitHeight;
	
	// Font Rendering
	public bool useNativeResolutionTextRendering;
	public Limit fontSizeRange = new Limit(1,100);
	public bool useFixFontSize = false;
	public bool useInchUnit = false;
	private float pointFontToInch = (1f/72f);
	
	// Scrolling
	public bool interceptMouseEvent = true;
	private Vector2 scrollPosition;
	public RectOffset scrollbarMargin;
	
	/* Animation */
	public bool isBlinking = false;
	private bool isBlinkingPreviousValue = false;
	public TelletiaGuiColorFx fadeFX;
	
	// Internal management
	private bool isFading = false;
	private bool disableAfterFading = false;
	
	public TelletiaUiManager uiManager;
	
	// Pick message management
	public bool sendMessageOnClick = false;
	public SendMessageObject message;
	
	// Use previous touch to estimate touch delta displacement
	bool usedScroll;
	List<Touch> previousTouches;

	// Use this for initialization
	void Start () {
		backgroundTex = new Texture2D(1,1,TextureFormat.RGB24, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
		
		textBackgroundTex = new Texture2D(1,1,TextureFormat.RGB24, false);
		textBackgroundTex.SetPixel(0,0,textBackgroundColor);
		textBackgroundTex.Apply();
		
		previousTouches = new List<Touch>();
	}

	void OnDestroy () {
		Destroy(backgroundTex);
		Destroy(textBackgroundTex);
	}
	
	/// <summary>
	/// Reloads the text and restarts the colour effect each time the component is enabled.
	/// </summary>
	void OnEnable() {
		LoadTextAsset();
		// Keeps the blink running after isBlinking is turned off until the cycle returns toward
		// endColor, avoiding a jump in colour.
		isBlinkingPreviousValue = isBlinking;
		fadeFX.FadeToStart();	
	}
	
	public void LoadTextAsset() {
		stringText = string.Empty;
		if(Text!=null) {
			stringText = Text.text;
		} 
	}
	
	private bool fadingDone = false;
	
	void OnGUI () {
		
		GUI.depth = guiDepth;
		
		if(skin!=null) {
			GUI.skin = skin;
		}
		
		if(isFading) {
			// Processe fading animation	
			fadingDone = fadeFX.processFade();
		}
			
		if(useBackground) {
			// Fill the full screen with the background color (but don't receive mouse event (if none is define)
			Rect myRect = new Rect(0,0,Screen.width,Screen.height);
			GUI.DrawTexture(myRect,backgroundTex,ScaleMode.StretchToFill);
			if(background!=null) {
				// Draw Background
				GUI.DrawTexture(myRect,background,imageScaleMode);
			}
		}
		
		if(uiManager!=null) {
			// Apply uiManager if defined to matrix
			uiManager.setUiMatrix();
		}
		
		// Width and height are overwritten every frame while autofit is on, so values set in the
		// inspector are ignored.
		if(autoFitWidth && uiManager!=null) {
			// Adapt width of the box
			area.size.x = uiManager.ScaledScreenSize.x;
		}
		
		if(autoFitHeight && uiManager!=null) {
			// Adapt height of the box
			area.size.y = uiManager.ScaledScreenSize.y;
		}
		
		if(isBlinking || isBlinkingPreviousValue) {
			// Blink Animation
			if(fadeFX.processBlink()) {
				// Go to endcolor and stop animation
				if(!isBlinking) {
					isBlinkingPreviousValue = false;	
				}
			}
			if(isBlinking) {
				isBlinkingPreviousValue = true;	
			}
		}
			
		// Calc on screen Rect
		Rect uiRect = area.uiRect;
		
		if(useTextBackground) {
			GUI.DrawTexture(uiRect,textBackgroundTex,ScaleMode.StretchToFill);
			if(textBackground!=null) {
				// Draw Background
				GUI.DrawTexture(uiRect,textBackground,textImageScaleMode);
			}
		}
		
		// Copy of the skin style, so the font-size changes below do not alter the shared skin.
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.FindStyle(useStyle));
		
		if(useNativeResolutionTextRendering && uiManager!=null) {
			// useAlternateSkinRendering mean separate skin native resolution and skin scaled resolution rendering.
			// The text style used in scaled resolution is now rendered directly in the native, low resolution reflecting the 
			// target resolution.  The advantage of this is that you have full render of pixel and antialiasing texture not resized.
			// In addition, you can now render text always in the same size in the device and with native resolution, the other alternative in Unity-Guilayout
			// are either to have the same size in Scaled Resolution, but really blur in native resolution (this is actually the
			// case if you use the alpha mode for the text, for now (actually this is the Unity Default Mode,
			// or with custom fontsize you can have same displayed ratio but the font is really pixelized and
			// not anti-aliasing.
			// This is actually a very important feature in order to make pixel perfect rendering.
			// The cons is that font size is maintained constant and does not depend of the scaled resolution ratio.
			// If you want this, uncheck useFixFontSize to "adapt" the font size of the native rendering to
			// the real ratio of screenration change in native coordinate.
			// Note that font size from style is in scaled coordinate, so adapt it taking into account the scaled coordinate system.
			Rect nativeUiRect = uiManager.mapToNativeCoord(area).uiRect;
			// Text is drawn without the scaling matrix so glyphs render at native pixels; the
			// previous matrix is restored afterwards.
			Matrix4x4 oldMatrix = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			
			// We have to temporarily change the fontsize of the GUI Style.
			// fontSize of the GUISkin will not be.
			
			if(!useFixFontSize) {
				if(useInchUnit) {
					// Scales the size into native pixels, clamps it to fontSizeRange in inches,
					// then converts back; e.g. 36pt at scale 2 gives 72 points, 1 inch, so 72.
					buttonStyle.fontSize = Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y*buttonStyle.fontSize*pointFontToInch)/pointFontToInch);	
				} else {
					buttonStyle.fontSize = Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y *buttonStyle.fontSize));
				}
			}
			float textHeight = buttonStyle.CalcHeight(new GUIContent(stringText),nativeUiRect.width);
			// Text is measured twice: the scrollbar margin narrows the content, which can make
			// wrapped text taller.
			if(textHeight>nativeUiRect.height) {
				// Use Scroll area
				Rect contentRect = new Rect(0,0,nativeUiRect.width,textHeight);
				contentRect = scrollbarMargin.Remove(contentRect);
				textHeight = buttonStyle.CalcHeight(new GUIContent(stringText),contentRect.width);
				contentRect.height = textHeight;
				
				usedScroll = true;
				scrollPosition = GUI.BeginScrollView(nativeUiRect,scrollPosition,
					contentRect);
			
				GUI.Label(contentRect,stringText,buttonStyle);
				
				GUI.EndScrollView();
			} else {
				usedScroll = false;	
				GUI.Label(nativeUiRect,stringText,buttonStyle);
			}
			GUI.matrix = oldMatrix;
		} else {
			// Display String (in Screen coordinate0
			float textHeight = buttonStyle.CalcHeight(new GUIContent(stringText),uiRect.width);
			if(textHeight>uiRect.height) {
				// Use Scroll area
				Rect contentRect = new Rect(0,0,uiRect.width,textHeight);
				contentRect = scrollbarMargin.Remove(contentRect);
				textHeight = buttonStyle.CalcHeight(new GUIContent(stringText),contentRect.width);
				contentRect.height = textHeight;
				
				usedScroll = true;
				scrollPosition = GUI.BeginScrollView(uiRect,scrollPosition,
					contentRect);
			
				GUI.Label(contentRect,stringText,buttonStyle);
				
				GUI.EndScrollView();
			} else {
				usedScroll = false;	
				GUI.Label(uiRect,stringText,buttonStyle);
			}
		}			
			
		if(sendMessageOnClick) {
			// And check for clic
			if(GUI.Button(uiRect,string.Empty,GUIStyle.none)) {
				Debug.Log("Send Message");
				message.Send();
			}
		}
		
		// Resets the scaling so the full-screen catch button covers real screen pixels.
		GUI.matrix = Matrix4x4.identity;
		
		if(interceptMouseEvent) {
			GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty,GUIStyle.none);
		}
	  }
	
		
	public void Show() {
		enabled = true;
	}
	
	public void Hide() {
		enabled = false;	
	}
	
	public void FadeIn () {
		enabled = true;
		disableAfterFading = false;
		
		fadeFX.FadeToStart();
		isFading = true;
		fadingDone = false;
	}
	
	public void FadeOut () {
		fadeFX.FadeToEnd();
		isFading = true;
		disableAfterFading = true;
		fadingDone = false;
	}

	void Update() {
		if(isFading && fadingDone) {
			isFading = false;
			if(disableAfterFading) {
				enabled = false;	
			}
		}
		
		// Single-finger drags scroll the text; the delta comes from the previous frame's touch
		// with the same fingerId.
		if(Input.touchCount==1) {
			Vector2 touchPosition = Input.GetTouch(0).position;
			// Touch y starts at the bottom and GUI y at the top, so it is flipped.
			touchPosition.y = Screen.height - Input.GetTouch(0).position.y;
			
			Vector2 touchDelta = EstimatedTouchDeltaPosition(Input.GetTouch(0));
			// Check it's inside the rect
			Rect uiRect;
			
			if(uiManager!=null) {
				uiRect = (uiManager.mapToNativeCoord(area)).uiRect;
			} else {
				uiRect = area.uiRect;	
			}
			
			if(uiRect.Contains(touchPosition)) {
				// Adding the delta keeps the same sign as the finger movement on each axis.
				scrollPosition += touchDelta;
			}
		}
		
		// Must run after the delta is read, otherwise the delta would always be zero.
		UpdatePreviousTouch();
	}
	
	/// <summary>
	/// Returns zero for a finger absent last frame, so a new touch never jumps.
	/// </summary>
	Vector2 EstimatedTouchDeltaPosition(Touch touchInput)  {
		// Locate the same touch id inside the previous available position;
		int index = previousTouches.FindIndex((Touch previousTouch)=>{return previousTouch.fingerId == touchInput.fingerId;});
		if(index!=-1) {
			return touchInput.position - previousTouches[index].position;
		} 
		return Vector2.zero;
	}
	
	// Update Previous touchInput position
	void UpdatePreviousTouch() {
		// Copy current touch
		if(Input.touchCount>0) {
			previousTouches= new List<Touch>(Input.touches); 
		} else {
			previousTouches.Clear();
		}
	}
}
