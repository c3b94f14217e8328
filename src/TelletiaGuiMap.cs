using UnityEngine;

/**************/
/* Read me!!! */
/**************/

/*
* This file is an easy GUI creation.
* Choose a script and put it on your Camera.
* 
* To place a mini-map gui on a background  
*/


[AddComponentMenu("Telletia/GUI/Gui Map")]
[ExecuteInEditMode()]
public class TelletiaGuiMap : MonoBehaviour {
	public int guiDepth=0;
	
	// Background Image
	public bool useBackground = false;
	public Texture background = null;
	private Texture2D backgroundTex = null;
	public Color backgroundColor = Color.black;
	public ScaleMode imageScaleMode = ScaleMode.ScaleToFit;
	
	// Map Configuration
	public TelletiaGuiMapItem[] items;
	
	// For mouse/touch device
	public bool interceptMouseEvent = true;
	
	/* Animation */
	public TelletiaGuiColorFx fadeFX;
	
	// Button which need to be disable
	public BasicMenuButton[] controlButtons;
	
	// Internal management
	private bool isFading = false;
	private bool disableAfterFading = false;
	
	// IsMasked
	private bool isMasked = false;

	
	public bool IsMasked {
		get {
			return isMasked;
		}
		set {
			isMasked = value;
		}
	}

	// Use this for initialization
	void Start () {
		backgroundTex = new Texture2D(1,1,TextureFormat.RGB24, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
	}

	// Immediate, since the component also runs in edit mode.
	void OnDestroy () {
		DestroyImmediate(backgroundTex);
	}
	
	private bool fadingDone = false;
	
	/// <summary>
	/// Draw order matters: the fade tint must be set before anything is drawn, and the full-screen
	/// catch button comes last so it sits under the item buttons in event handling.
	/// </summary>
	void OnGUI () {
		GUI.depth = guiDepth;
		
		if(isFading) {
			// Processe fading animation	
			fadingDone = fadeFX.processFade();
		}
		
		// Fill the full screen with the background color
		Rect myRect = new Rect(0,0,Screen.width,Screen.height);

		// backgroundTex is created in Start; with ExecuteInEditMode, OnGUI may run before Start in
		// the editor.
		if(useBackground) {
			GUI.DrawTexture(myRect,backgroundTex);
		}
		if(background!=null) {
			// Draw Background
			GUI.DrawTexture(myRect,background,imageScaleMode);

			// Find the matrix to convert from background image size, to screen device size
			float mapConversionScreenFactor = Mathf.Min(Screen.width/(float)background.width,Screen.height/(float)background.height);
			
			// Group is the fitted image rect centred on screen, so item positions are relative to
			// the image's top-left corner.
			GUI.BeginGroup(new Rect(0,0,background.width*mapConversionScreenFactor,background.height*mapConversionScreenFactor) { center= myRect.center});
			
			// Draw item point except in Mask
			if(!IsMasked) {
					foreach(TelletiaGuiMapItem item in items) {
					
					Rect itemRect = new Rect(0,0,item.size.x*mapConversionScreenFactor,item.size.y*mapConversionScreenFactor);
					itemRect.center = item.position*mapConversionScreenFactor;
					
					if(item.image) {
						// Display something
						GUI.DrawTexture(itemRect,item.image,ScaleMode.ScaleToFit);
					
					}
					string text = item.name;
					
					if(GUI.Button(itemRect,string.Empty,GUIStyle.none)) {
						Debug.Log("Click item "+text);
						// Send message
						item.message.Send();
					}
				}
			}
			
			GUI.EndGroup();
		}
		
		// An invisible full-screen button swallows clicks so GUI layers beneath do not receive
		// them.
		if(interceptMouseEvent) {
			GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty,GUIStyle.none);
		}
	  }
	
	/* GUI Show and Hide */
	public void Show() {
		enabled = true;
		foreach(BasicMenuButton button in controlButtons) {
			button.enabled = true;
		}
	}
	
	public void Hide() {
		enabled = false;
		foreach(BasicMenuButton button in controlButtons) {
			button.enabled = false;
		}
	}
	
	/// <summary>
	/// Enables the component and buttons immediately; disabling only happens in Update after a
	/// FadeOut completes.
	/// </summary>
	public void FadeIn () {
		enabled = true;
		disableAfterFading = false;
		
		fadeFX.FadeToStart();
		isFading = true;
		fadingDone = false;
		
		foreach(BasicMenuButton button in controlButtons) {
			button.enabled = true;
		}
	}
	
	public void FadeOut () {
		fadeFX.FadeToEnd();
		isFading = true;
		disableAfterFading = true;
		fadingDone = false;
	}


	/// <summary>
	/// Disabling is deferred to Update so the final fade frame is still drawn in OnGUI.
	/// </summary>
	void Update() {
		if(isFading && fadingDone) {
			isFading = false;
			if(disableAfterFading) {
				enabled = false;
				foreach(BasicMenuButton button in controlButtons) {
					button.enabled = false;
				}
			}
		}
	}
}
