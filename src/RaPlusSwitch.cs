/*
 * Toggles Vuforia extended tracking on an image target and/or a multi target, mirrors the on/off
 * state on a menu button, and fades a text label in while the target is extended tracked. Start
 * registers this handler on whichever targets are assigned, and StartRaPlus, StopRaPlus and
 * ToggleRaPlus share the raPlusEnabled flag.
 */
using UnityEngine;
using Vuforia;

public class RaPlusSwitch : MonoBehaviour, ITrackableEventHandler {
    public bool raPlusEnabled = false;
    public NavManager manager;
		public MultiTargetBehaviour markerMulti;
		public ImageTargetBehaviour markerImage;
		public BasicMenuButton menu;
    public string buttonName = "RaPlusBtn";
    public TelletiaGuiText raPlusText;
    public SendMessageObject message;
    public bool sendMsgOnEnable = true;

    // Use this for initialization
    public void Start(){
        if(markerImage != null){
            markerImage.RegisterTrackableEventHandler(this);
        }
        if(markerMulti != null){
            markerMulti.RegisterTrackableEventHandler(this);
        }
    }
    public void Update() {
        // The menu is usable only while the manager reports READY; otherwise the menu and the
        // label are disabled every frame.
        if (manager.Loading == NavManager.LoadingState.READY) {
            menu.enabled = true;
        }
        else {
            menu.enabled = false;
            if(raPlusText){
                raPlusText.enabled = false;
            }
        }
    }

		public void StartRaPlus(){
				if (markerImage != null) {
						bool res = markerImage.ImageTarget.StartExtendedTracking ();
						Debug.Log ("Start RA+ " + res);
				}
				if (markerMulti != null) {
						bool res = markerMulti.MultiTarget.StartExtendedTracking ();
						Debug.Log ("Start RA+ " + res);
				}
        // The flag and button state change even if the extended-tracking calls returned false;
        // those results are only logged.
        raPlusEnabled = true;
        menu.GetButtonItem(buttonName).state = buttonItem.buttonItemState.On;
		}

		public void StopRaPlus(){
				if (markerImage != null) {
						bool res = markerImage.ImageTarget.StopExtendedTracking ();
						Debug.Log ("Stop RA+ " + res);
				}
				if (markerMulti != null) {
						bool res = markerMulti.MultiTarget.StopExtendedTracking ();
						Debug.Log ("Stop RA+ " + res);
				}
        raPlusEnabled = false;
        menu.GetButtonItem(buttonName).state = buttonItem.buttonItemState.Off;
		}

		public void ToggleRaPlus(){
			if (!raPlusEnabled) {
					StartRaPlus ();
			} else {
					StopRaPlus ();
			}
		}
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
        // Only EXTENDED_TRACKED shows the label; any other status, including TRACKED, fades it
        // out.
        if (newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
            if(raPlusText){
                raPlusText.FadeIn();
            }
        }
        else{
            if(raPlusText){
                raPlusText.FadeOut();
            }
		}
    }

}
