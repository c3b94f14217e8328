/*
 * Turns a single finished one-finger tap into a click on a 3D object. The pointer position is
 * first changed to GUI coordinates. If it falls inside any ignore zone, or inside any ficheInfo
 * zone while those are switched on, the tap is dropped. Otherwise a ray goes from this camera and
 * "ItemClick" is sent to whatever it hits. IgnoreItem holds each zone and maps it through a
 * TelletiaUiManager when one is set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IgnoreItem
{
public string name;
public TelletiaUiRect zone;
public TelletiaUiManager uiManager;

public IgnoreItem(){
}

/// <summary>
/// The zone goes through mapToNativeCoord only when a uiManager is set, and the raw rect is used
/// otherwise, so the point is tested against pixel-space rectangles.
/// </summary>
public bool isInRect(Vector2 position)
{
	if(uiManager!= null)
	{
		return uiManager.mapToNativeCoord(zone).uiRect.Contains(position);
	}
	else{
		return zone.uiRect.Contains(position);
	}
}

public void Draw()
{
	if(uiManager!= null)
	{
		GUI.Label(uiManager.mapToNativeCoord(zone).uiRect,name,GUI.skin.box);
	}
	else{
		GUI.Label(zone.uiRect,name,GUI.skin.box);
	}
}

}

[AddComponentMenu("Telletia/Interactions/Click Manager")]
[RequireComponent (typeof(Camera))]
public class ClickManager : MonoBehaviour {
	
	public LayerMask mask;
	public List<IgnoreItem> ignoreZones = new List<IgnoreItem>();
	public List<IgnoreItem> ignoreZonesFicheInfo = new List<IgnoreItem>();
	public float maxDistance = Mathf.Infinity;
	public float minCentimeterDistance = 0.5f;
	
	private Vector2 startClick;
	
	private bool use_ficheInfoIgnoreZones = false;
	
	public bool drawZones = true;
	
	void Start () {
		
	}
	
	
	void Update () {
		
		// Only one touch with tapCount 1 in its Ended phase gets past this; every other frame
		// returns here.
		if (Input.touchCount == 1 && Input.GetTouch(0).tapCount ==1 && Input.GetTouch(0).phase == TouchPhase.Ended) {
			Debug.Log(name + ": Pressed left click.");
		}
		else {
			return;
		}
	
		// GUI rects count y down from the top, while mousePosition counts y up, so y is flipped:
		// with Screen.height 1080, a mouse y of 1000 becomes 80.
		Vector2 pos = new Vector2(Input.mousePosition.x,Screen.height - Input.mousePosition.y);
		// TrueForAll on an empty list is true, so an empty zone list rejects nothing.
		if(!ignoreZones.TrueForAll(delegate (IgnoreItem ignoreZone){
					return !ignoreZone.isInRect(pos);
		}))
		{
			return;
		}
		if(use_ficheInfoIgnoreZones && !ignoreZonesFicheInfo.TrueForAll(delegate (IgnoreItem ignoreZone){
					return !ignoreZone.isInRect(pos);
		}))
		{
			return;
		}
		// The ray uses the unflipped position because ScreenPointToRay takes bottom-up screen
		// coordinates.
		Ray ray = camera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		

		// Only layers in mask are hit, up to maxDistance, which is infinite by default.
		if (Physics.Raycast( ray, out hit,  maxDistance, mask ) )
		{
			Debug.Log("touch item " + hit.transform.name);
			hit.transform.SendMessage("ItemClick",SendMessageOptions.DontRequireReceiver);
		}
		}

 void OnGUI() {
 }
 
	public void UseficheInfoIgnoreZone(){
		Debug.Log("UseficheInfoIgnoreZone");
		use_ficheInfoIgnoreZones = true;
	}
	public void NotUseficheInfoIgnoreZone(){
		Debug.Log("NotUseficheInfoIgnoreZone");
		use_ficheInfoIgnoreZones = false;
	}
}
