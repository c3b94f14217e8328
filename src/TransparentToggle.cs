/*
 * Hides or shows every object in otherbats; SetGPS shows them and hides this object, and SetFlight
 * shows it again.
 */
using UnityEngine;
public class TransparentToggle : MonoBehaviour {

	public GameObject[] otherbats;
	
	public void SetTransparent(){
		for(int i =0;i<otherbats.Length;i++){
			otherbats[i].SetActive(false);
		}
	}
	
	public void SetVisible(){
		for(int i =0;i<otherbats.Length;i++){
			otherbats[i].SetActive(true);
		}
	}
	
	public void SetGPS(){
		SetVisible();
		gameObject.SetActive(false);
	}
	
	public void SetFlight(){
		gameObject.SetActive(true);
	}
}
