/*
 * Sets every GameObject in targets active or inactive, or flips each one's own active flag, from
 * public methods meant to be called by other components.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour {
		
	//Ce script active ou désactive une liste d'objets
	public GameObject[] targets;
		
	/************ Methodes *********/
	void Start () {
	 
	}
	void Update () {
		
	}
	
	public void SetEnable() {
	 Debug.Log("Set enable");
	 foreach (GameObject current in this.targets) {
		current.SetActive(true);
	 }
	}
	
	public void SetDisable() {
	 Debug.Log("Set disable");
	 foreach (GameObject current in this.targets) {
		current.SetActive(false);
	 }
	}
	
	public void Toggle() {
	 Debug.Log("Set disable");
	 foreach (GameObject current in this.targets) {
		// activeSelf is the object's own flag, so a child under an inactive parent still flips.
		current.SetActive(!current.activeSelf);
	 }
	}
}
