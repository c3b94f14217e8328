/*
 * Sends message to messageTarget once per press of a single touch over this GUITexture. released
 * latches until the finger leaves the texture or lifts.
 */
using UnityEngine;

[RequireComponent (typeof(GUITexture))]
[AddComponentMenu("Scripts/Communication/GUI Texture Send Message")]
public class GuiTextureSendMessage : MonoBehaviour {

	public Transform messageTarget;
	public string message="";
	private GUITexture gui;
	bool released = true;
	
	void Start () {
		gui = GetComponent<GUITexture>();
	}

	void Update () {
		int count = Input.touchCount;
		
		// With two or more touches, released is left as it was.
		if (count == 1) {
			if (gui.HitTest(Input.touches[0].position)) {
				if(released){
					messageTarget.SendMessage(message);
					released = false;
				}
			}else{
				released = true;
			}
		}else if(count == 0){
			
			released = true;
		}
		
	}
}
