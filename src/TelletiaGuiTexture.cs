using UnityEngine;

/**************/
/* Read me!!! */
/**************/

/*
* This file is an easy GUI creation.
* Choose a script and put it on your Camera.
* 
* To display a GUI (Texture dsiplay) 
*/

[ExecuteInEditMode()]
[AddComponentMenu("Telletia/GUI/Gui Texture")]
public class TelletiaGuiTexture : MonoBehaviour {

	public int guiDepth=0;
	
	// Background Image
	public bool useBackground = false;
	public Texture background = null;
	public Color backgroundColor = Color.black;
	public ScaleMode scaleMode = ScaleMode.ScaleToFit;

	private Texture2D backgroundTex = null;
	
	// GUI Position
	public Texture2D image = null;
	public TelletiaUiRect area;
	
	
	// For Mouse/Touch device
	public bool interceptMouseEvent = true;
	
	/* Animation */
	public TelletiaGuiColorFx fadeFX;
	
	// Internal management
	private bool isFading = false;
	private bool disableAfterFading = false;
	
	public TelletiaUiManager uiManager;
	
	// Pick message management
	public bool sendMessageOnClick = false;
	public SendMessageObject message;

	// Use this for initialization
	void Start () {
		backgroundTex = new Texture2D(1,1,TextureFormat.RGB24, false);
		backgroundTex.SetPixel(0,0,backgroundColor);
		backgroundTex.Apply();
	}
	
	private bool fadingDone = false;
	
	void OnGUI () {
		GUI.depth = guiDepth;
		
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
				GUI.DrawTexture(myRect,background,scaleMode);
			}
		}
		
		if(uiManager!=null) {
			// Apply uiManager if defined to matrix
			uiManager.setUiMatrix();
		}

		if(image!=null) {
			// Calc on screen Rect
			Rect uiRect = area.uiRect;
		
			// But calc image Fit
			Rect newRect =  TelletiaUiRect.getFitRect(image, uiRect);

			GUI.DrawTexture(newRect,image,ScaleMode.ScaleToFit);
			if(sendMessageOnClick) {
				// And check for clic
				if(GUI.Button(newRect,string.Empty,GUIStyle.none)) {
					Debug.Log("Send Message");
					message.Send();
				}
			}
		} else {
			// With no image, the whole area stays clickable.
			if(sendMessageOnClick) {
				if(GUI.Button(area.uiRect,string.Empty,GUIStyle.none)) {
					Debug.Log("Send Message");
					message.Send();
				}
			}
		}
		
		// Reset so the catch button covers the real screen instead of the scaled one.
		GUI.matrix = Matrix4x4.identity;
		if(interceptMouseEvent) {
			GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty,GUIStyle.none);
		}
	}
	
	/* GUI Show and Hide */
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

	/// <summary>
	/// Disabling is deferred until after a frame has drawn the completed fade.
	/// </summary>
	void Update() {
		if(isFading && fadingDone) {
			isFading = false;
			if(disableAfterFading) {
				enabled = false;	
			}
		}
	}
}
