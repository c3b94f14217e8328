/*
 * Sends a button's index string either to the flight camera or to the toggling of paired objects,
 * depending on mode. texturedgo and nontexturedgo are parallel lists: index i holds the textured
 * and plain versions of one object, and only one of the two is shown at a time. In gps mode the
 * last two buttons are reserved to hide all and show all. The mode setters switch routing, call
 * OverrideMoving on both cameras, re-enable button colliders and update transparentmanager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomTexManager : MonoBehaviour {
	public List<GameObject> buttons;
	public List<GameObject> texturedgo;
	public List<GameObject> nontexturedgo;
	public TelletiaCameraFromAToB flightcam ;
	public TelletiaCameraFromAToB gpscam ;
	public TransparentToggle transparentmanager;
	public bool mode;
	//false = flight, true = gps;
	public void Relay(string s_index) {
		if(!mode){
			flightcam.GoToDirection(s_index);
		} else {
			// In gps mode the string must parse as an integer or int.Parse throws; in flight mode
			// it is passed on unparsed.
			int index = int.Parse(s_index);
			// With 5 buttons, indices 0 to 2 toggle one object, 3 hides all, 4 shows all, and 5 or
			// more do nothing.
			if(index < buttons.Count-2){
				ActivateGo(s_index);
			} else if(index == buttons.Count-2){
				DeactivateAll();
			} else if(index == buttons.Count-1) {
				ActivateAll();
			}
		}
	}
	public void SetFlight(){
		mode=false;
		flightcam.OverrideMoving();
		gpscam.OverrideMoving();
		EnableButtons();
		transparentmanager.SetFlight();
	}
	public void SetGps(){
		mode=true;
		flightcam.OverrideMoving();
		gpscam.OverrideMoving();
		EnableButtons();
		transparentmanager.SetGPS();
	}
	/// <summary>
	/// Routes like gps mode but sets flight transparency and starts with every textured object
	/// shown.
	/// </summary>
	public void SetRAMarker(){
		mode=true;
		flightcam.OverrideMoving();
		gpscam.OverrideMoving();
		EnableButtons();
		transparentmanager.SetFlight();
		ActivateAll();
	}
	public void DisableButtons(){
		if(buttons.Count > 0){
			for (int i = 0; i < buttons.Count; i++) {
				// Every button needs a BoxCollider, or GetComponent gives null and the line
				// throws.
				buttons[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
	}
	public void EnableButtons(){
		if(buttons.Count > 0){
			for (int i = 0; i < buttons.Count; i++) {
				buttons[i].GetComponent<BoxCollider>().enabled = true;
			}
		}
	}
	public void ActivateGo(string idx) {
		int index = int.Parse(idx);
		// Read before all are reset: shown alone, the object is turned off; else it is shown alone.
		bool alone = texturedgo.Count > index && texturedgo[index].activeSelf && texturedgo.FindAll(g => g.activeSelf).Count == 1;
		DeactivateAll();
		if (texturedgo.Count > index) {
			if (!alone) {
				Debug.Log ("Activating GO");
				texturedgo [index].SetActive (true);
				// nontexturedgo must be at least as long as texturedgo, since the same index is
				// used in both.
				nontexturedgo [index].SetActive (false);
			}
			else {
				Debug.Log ("Deactivating GO");
				nontexturedgo[index].SetActive(true);
				texturedgo [index].SetActive(false);
			}
		} else {
			Debug.Log("Index superior to target list Count! ( " + index + " > " + texturedgo.Count + ")");
		}
	}
	public void ActivateAll(){
		// Needs at least one button; button 0 gets the disabled color and the others get their
		// pressed color.
		buttons[0].GetComponent<ToggleColor>()
			.SetColor(buttons[0].GetComponent<UIButton>().disabledColor);
		for (int i = 1; i < buttons.Count; i++) {
			buttons[i].GetComponent<ToggleColor>().SetColor(buttons[i].GetComponent<ToggleColor>().pressed);
		}
		if (texturedgo.Count > 0) {
			for (int i = 0; i < texturedgo.Count; i++) {
				texturedgo [i].SetActive (true);
				nontexturedgo [i].SetActive (false);
			}
		} 
	}

	public void DeactivateAll(){
		// Every button needs ToggleColor and UIButton components for this color reset.
		for (int i = 0; i < buttons.Count; i++) {
			buttons[i].GetComponent<ToggleColor>()
				.SetColor(buttons[i].GetComponent<UIButton>().disabledColor);
		}
		if (texturedgo.Count > 0) {
			for (int i = 0; i < texturedgo.Count; i++) {
				texturedgo [i].SetActive (false);
				nontexturedgo[i].SetActive(true);
			}
		} 
	}
}
