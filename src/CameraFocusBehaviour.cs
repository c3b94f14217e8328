using UnityEngine;
using System;

/// <summary>
/// This script is manage the camera focus.
/// You can use triggerMode (need to be supported by the device) which refocus the camera on demand
/// or doubleTap to start/stop the flash mode
/// </summary>
[RequireComponent(typeof(Vuforia.QCARBehaviour))]
[AddComponentMenu("Telletia/QCAR/Camera Focus Behaviour")]
public class CameraFocusBehaviour : MonoBehaviour
{
		public bool useTriggerModeIfNotAvailable = true;		// set to true if you want a trigger mode if no auto focus mode is available
		public bool doubleTapFlash = true;				// set to true if you need the flash off/on on double tap
		
		public int guiDepth = 0;			// the gui depth used to draw image
		public Vector2 size = new Vector2(300, 300);		// The image size
		
		public Vuforia.CameraDevice.FocusMode focusMode = Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL;	// The prefered focus mode
		
		public Rect[] ignoringZone;				// The screen areas in which touch inputs are ignored (depends on which part of the GUI is clickable)
		
		public Texture2D focusTexture;		// the image to show when the trigger mode is on
		public Texture2D flashOnTexture;	// the image to show when flash is on
		public Texture2D flashOffTexture;	// the image to show when flash if off
		
		public float fadeTime = 0.5f;					// How much time it takes to fade
		public float displayTime = 1.0f;				// how much time to display the image
		
		private bool flashMode = false;		// flashMode setting
		private bool triggerMode = false;	// triggerMode setting
		
		private bool cancelTrigger = false;	// just a test if we already have a double click to block single click
		
		private CameraFocusBehaviourState myState;	// current state
		private float remainingTime;	// current time remaining for current mode
		private Texture2D currentTexture;	// the currently used texture to display
		
		public TelletiaUiManager uiManager;

		/// <summary>
		/// Register and activate trigger or flash mode if supported
		/// </summary>
		void OnEnable()
		{
				// We try to set the preferred focus mode
				if (Vuforia.CameraDevice.Instance.SetFocusMode(focusMode))
				{
						// The preferred mode was accepted, so taps do not request focus.
						triggerMode = false;
				}
				else if (useTriggerModeIfNotAvailable)
				{
						// In that case we set trigger mode mode
						if (Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO))
						{
								triggerMode = true;
						}
						else
						{
								// else set the normal focus.
								Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
								// Neither the preferred nor the trigger mode was accepted: normal
								// focus is used and taps do not refocus. If
								// useTriggerModeIfNotAvailable is false, triggerMode keeps its
								// previous value.
								triggerMode = false;
						}
				}

				// Flash is reset here only when double tap is on, but OnDisable always switches it
				// off.
				if (doubleTapFlash)
				{
						// Just initialize flash to off
						Vuforia.CameraDevice.Instance.SetFlashTorchMode(false);
						flashMode = false;
				}
		}

		/// <summary>
		/// Restore flash mode when disable
		/// </summary>
		void OnDisable()
		{
		    // Runs whether or not doubleTapFlash is set, so the torch is off once this component
		    // stops.
		    Vuforia.CameraDevice.Instance.SetFlashTorchMode(false);
				flashMode = false;
		}

		/// <summary>
		/// Try the detect touch event if activated
		/// </summary>
		void Update()
		{
				// Only a single-finger touch outside every ignoringZone counts.
				if(triggerMode || doubleTapFlash){
		    if (Input.touchCount == 1){
						if(isInputZoneOk(Input.GetTouch(0).position)){
		        if (triggerMode){
		            if(Input.GetTouch(0).tapCount == 1){
		                if (Input.GetTouch(0).phase == TouchPhase.Began) {
		                    cancelTrigger = false;
		                    // Focus is delayed by 0.3 s so that the second tap of a double tap can
		                    // cancel it through cancelTrigger.
		                    Invoke("DoTriggerFocus", 0.3f);
		                }
		            }
		        }
		        if (doubleTapFlash){
		            if(Input.GetTouch(0).tapCount == 2){
		                if (Input.GetTouch(0).phase == TouchPhase.Began) {
		                    // Cancels the focus still pending from the first tap of this double
		                    // tap.
		                    cancelTrigger = true;
		                    flashMode = !flashMode;
		                    // An image is shown only when the torch call returns true and both
		                    // flash textures are set.
		                    if (Vuforia.CameraDevice.Instance.SetFlashTorchMode(flashMode)) {
		                        if (flashOnTexture != null && flashOffTexture != null){
		                            if (flashMode)
		                                startDisplay(ref flashOnTexture);
		                            else
		                                startDisplay(ref flashOffTexture);
		                        }
		                    }
		                }
		            }	        
		        }
						}
		    }
			}
		}

		/// <summary>
		/// Draw the current image according to the display state
		/// </summary>
		void OnGUI(){
        // The UI manager's matrix is applied before anything is drawn.
        GUI.depth = guiDepth;
				if(uiManager != null){
						uiManager.setUiMatrix();
				}

		// Each state draws and counts remainingTime down, then hands over: fadeIn, then display,
		// then fadeOut, then idle.
		switch (myState){
				case CameraFocusBehaviourState.idle:
						break;
				case CameraFocusBehaviourState.fadeIn:
						GuiFadeIn();
						break;
				case CameraFocusBehaviourState.fadeOut:
						GuiFadeOut();
						break;
				case CameraFocusBehaviourState.display:
						GuiDisplay();
						break;
				default:
						break;
		}
	}
	
	void GuiDisplay()
	{
		if (remainingTime > 0)
		{
		  Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
			Rect position = new Rect(0, 0, size.x, size.y);
		  // The image is centred on the screen at the pixel size given by size.
		  position.center = screenArea.center;
			GUI.DrawTexture(position, currentTexture, ScaleMode.ScaleToFit, true);
			if (Event.current.type == EventType.Repaint)
				remainingTime -= Time.deltaTime;
		}
		else
		{
			myState = CameraFocusBehaviourState.fadeOut;
			remainingTime = fadeTime;
		}
	}
	
	void GuiFadeIn()
	{
		if (remainingTime > 0){
			// How much we make the display visible
			Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
			Rect position = new Rect(0, 0, size.x, size.y);
			position.center = screenArea.center;
			// Alpha rises from 0 to 1 over fadeTime. For example, with fadeTime 0.5 and 0.2 s
			// left, alpha is 0.6.
			float alpha = (1 - remainingTime/fadeTime);
		  GUI.color = new Color(1, 1, 1, alpha);
			GUI.DrawTexture(position, currentTexture, ScaleMode.ScaleToFit, true);
			if (Event.current.type == EventType.Repaint)
				remainingTime -= Time.deltaTime;
		}
		else
		{
			myState = CameraFocusBehaviourState.display;
			remainingTime = displayTime;
		}
	}
	
	// That method is triggered by the Invoke() command , the camera have time to focus
	void DoTriggerFocus(){
		// Just test if the trigger hasn't been canceled (by double click)
		if(cancelTrigger == true)
			return;

		// initialize the trigger mode
		if (Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO)){
				// The image is shown only if the trigger focus request was accepted.
				if (focusTexture != null){
						startDisplay(ref focusTexture);
				}
		}
	}
	
	void GuiFadeOut()
	{
		if (remainingTime > 0){
				// We make it disappear
				Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
				Rect position = new Rect(0, 0, size.x, size.y);
				position.center = screenArea.center;
				// Alpha falls from 1 to 0. For example, with 0.2 s left of 0.5, alpha is 0.4.
				float alpha = (remainingTime/fadeTime);
			  GUI.color = new Color(1, 1, 1, alpha);
				GUI.DrawTexture(position, currentTexture, ScaleMode.ScaleToFit, true);
				if (Event.current.type == EventType.Repaint)
					remainingTime -= Time.deltaTime;
		}
		else{
				myState = CameraFocusBehaviourState.idle;
				remainingTime = 0f;
		}
	}

	/// <summary>
	/// make the chosen image visible
	/// </summary>
	/// <param name="img">The image to display</param>
	void startDisplay(ref Texture2D img){
				// We set as current image
				currentTexture = img;
				// We start displaying
				myState = CameraFocusBehaviourState.fadeIn;
				// Restarts from fadeIn even if an image is already on screen.
				remainingTime = fadeTime;
	}

	/// <summary>
	/// It's a test to prevent launching trigger mode when touching interface
	/// </summary>
	/// <returns><c>true</c>, if input zone was checked, <c>false</c> otherwise.</returns>
	/// <param name="pos">The 2D Position to check</param>
	bool isInputZoneOk(Vector2 pos){
				// Touch y counts from the bottom of the screen and GUI rectangles count from the
				// top, so y is flipped. On a 1920-high screen, touch y 100 becomes 1820.
				pos.y = Screen.height - pos.y;
				bool inputZoneValid = true;
				// An empty ignoringZone accepts every position.
				foreach(Rect rzone in ignoringZone){
						if(rzone.Contains(pos)){
								inputZoneValid = false;
								break;
						}
				}
				return inputZoneValid;
	}

    /// <summary>
    /// Invoked gui steps
    /// </summary>
    private enum CameraFocusBehaviourState
    {
        idle = 0,
		fadeIn,
        fadeOut,
		display
    }
}
