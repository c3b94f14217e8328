/*
 * Scrolls the material's _BumpMap texture offset each frame by tilingRatioX or tilingRatioY units
 * per second on each enabled axis; a ratio of 0.5 moves the offset half a unit each second.
 */
using UnityEngine;


[RequireComponent(typeof(MeshRenderer))]
public class TilingTextureAnimation : MonoBehaviour {

	public bool 		tilingX ;
	public float 		tilingRatioX ;
  		
	public bool 		tilingY ;
	public float 		tilingRatioY ;

	// Update is called once per frame
	public void Update () {
		// With one axis on, the other offset is reset to 0 each frame rather than kept; with
		// neither on, the offset is left alone.
		if(tilingX && !tilingY)			
			transform.renderer.material.SetTextureOffset("_BumpMap", new Vector2(transform.renderer.material.GetTextureOffset("_BumpMap").x + tilingRatioX * Time.deltaTime, 0)) ;
		else if(tilingY && !tilingX)			
			transform.renderer.material.SetTextureOffset("_BumpMap", new Vector2(0, transform.renderer.material.GetTextureOffset("_BumpMap").y + tilingRatioY * Time.deltaTime)) ;
		else if(tilingY && tilingX)			
			transform.renderer.material.SetTextureOffset("_BumpMap", new Vector2(transform.renderer.material.GetTextureOffset("_BumpMap").x + tilingRatioX * Time.deltaTime, 
																				 transform.renderer.material.GetTextureOffset("_BumpMap").y + tilingRatioY * Time.deltaTime)) ;
		
	}
}
