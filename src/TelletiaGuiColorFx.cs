using UnityEngine;

/*
/**************/
/* Read me!!! */
/**************/

/*
* This is an object ot process a sinusodial fade in another color
* Please, use this object for all your GUI.
*/

[System.Serializable]
public class TelletiaGuiColorFx:System.Object {
	public Color startColor = Color.white;
	public Color endColor = new Color(1,1,1,0);

	public float fadeTime = 1;

	private float currentTime;
	private Color _Color1;
	private Color _Color2;
	
	public TelletiaGuiColorFx() {
		
	}
	
	public void FadeToStart() {
		_Color1 = endColor;
		_Color2 = startColor;
		
		currentTime = 0;
	}
	
	public void FadeToEnd() {
		_Color2 = endColor;
		_Color1 = startColor;
		
		currentTime = 0;
	}
	
	/// <summary>
	/// Linear fade from _Color1 to _Color2 over fadeTime seconds; returns true once elapsed time
	/// exceeds fadeTime. Call FadeToStart or FadeToEnd first to set the direction and reset time.
	/// </summary>
	public bool processFade() {
		Color  currentSpeedColor = Color.Lerp(_Color1,_Color2,currentTime/fadeTime);
		GUI.color = currentSpeedColor;
		
		currentTime += Time.deltaTime;
		
		return currentTime>fadeTime;
	}
	
	/// <summary>
	/// One half-cycle eases from _Color1 to _Color2; then the direction flips. Returns true only
	/// when a cycle ends back on the way to endColor, so a blink can stop there.
	/// </summary>
	public bool processBlink() {
		// Use a sinodal-2,possible to go back to startColor by using isBrinking in the target class
		Color  currentSpeedColor = Color.Lerp(_Color1,_Color2,Mathf.SmoothStep(0,1,currentTime/fadeTime));
		GUI.color = currentSpeedColor;
		
		currentTime += Time.deltaTime;
		
		if(currentTime>fadeTime) {
			if(_Color1.Equals(startColor)) {
				FadeToStart();
			} else {
				FadeToEnd();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Can exceed 1 after the fade finishes, since time keeps accumulating past fadeTime.
	/// </summary>
	public float animationProgressRatio {
		get {
			return currentTime/fadeTime;		
		}
	}
 
}
