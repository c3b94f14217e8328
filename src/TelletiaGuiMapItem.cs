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


[System.Serializable]
public class TelletiaGuiMapItem:System.Object {
	public string name;

	// Visual information
	public Texture image;

	// Pick Interaction
	public SendMessageObject message;
	
	// Map information
	public Vector2 size = new Vector2(20,20);
	public Vector2 position = new Vector2(0,0);
	
	public TelletiaGuiMapItem() {
	}
}
