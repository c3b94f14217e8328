/*
 * On Start, reads LanguageChoice.language to show the French or English object and set the
 * controller; any nonzero value picks English.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour {

	public GameObject fr, en;
	public LanguageController lc;
	// Use this for initialization
	void Start () {
		if(fr != null && en != null){
			if(LanguageChoice.language == 0){
				fr.SetActive(true);
				en.SetActive(false);
			} else {
				fr.SetActive(false);
				en.SetActive(true);
			}
		}
		if(lc != null){
			if(LanguageChoice.language == 0){
				lc.SetToFr();
			} else {
				lc.SetToEn();
			}
		}
	}
	
}
