/*
 * Keeps a static language flag: 0 is French and 1 is English.
 */
using UnityEngine;

public class LanguageChoice : MonoBehaviour {

	public static int language = 0;
	
	public void SetToEnglish(){
		language = 1;
	}
	
	public void SetToFrench(){
		language = 0;
	}
}
