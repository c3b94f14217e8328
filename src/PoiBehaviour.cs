/*
 * Shows and hides a 360 view point. ShowPoi moves camera360 to target and may switch the main
 * camera off. It then sets the state on and masks the main menu, may load textures from Resources,
 * places pastille objects around target and enables the control buttons. HidePoi reverses these
 * steps and destroys the pastilles. OnGUI draws a hide button only while the view is on. The
 * static isUnloadingAsset, shared by every instance, makes a texture load wait until any running
 * unload has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoiBehaviour : MonoBehaviour {

	public GUISkin 	skin;
	public string 	useStyle = "Button";
	public int 	depth;

	public Camera 	camera360;
	public Transform target;
	
	private enum poiState{on,off};

	private poiState	state;
	
	public float rotationOffset = 0;

	public GameObject defaultPastille;

	public MainMenuSimple overideMainMenu;
	
	public string resourcePath = string.Empty;
	public bool useResourceLoad = false;

	public bool disableMainCamera;
	public Camera currentCamera;
	public bool ShowHideButton;
	public SendMessageObject messageOn;
	public SendMessageObject messageOff;

	public GUIContent buttonContent = new GUIContent();
	
	public BasicMenuButton[] controlButtons;

	public PastilleItem[] pastilleItems;
	/// <summary>
	/// Holds the pastilles made by ShowPoi, which are destroyed in HidePoi; the list is created in
	/// Start, so ShowPoi needs Start to have run.
	/// </summary>
	private List<GameObject> instanciatedObjects;

	public TextAnchor anchor;
	public Vector2 anchorOffset = new Vector2(0,0);
	public Vector2 areaSize = new Vector2(100,100);
	private Rect groupRect;

	public bool isLoading = false;
	public TelletiaUiManager uiManager;
	public LoadingGui loadingUi;

	/// <summary>
	/// Static, so one instance unloading makes loads in every other instance wait.
	/// </summary>
	static bool isUnloadingAsset = false;

	public bool isOn
	{
		get{return state == poiState.on;}
	}


	// Use this for initialization
	void Start () {
		state = poiState.off;
		
		initScreen();
		instanciatedObjects = new List<GameObject>();
	}

	void OnGUI () {
		if(state == poiState.off)
		{
			return;
		}
	
	    if (skin != null)
	        GUI.skin    	= skin;
		GUI.depth 			= depth;

		// The rect is recomputed on each GUI pass, so it follows screen size changes.
		initScreen();
		
		if(ShowHideButton){
			if(uiManager != null)
			{
				uiManager.setUiMatrix();
			}
			if (GUI.Button (groupRect,buttonContent, GUI.skin.FindStyle(useStyle))) {
				HidePoi();
			}

		}
	}

	/// <summary>
	/// Example: anchor MiddleRight on 1920x1080 with anchorOffset (-120,-50) gives x 1920-120=1800,
	/// y 540-50=490, and size from areaSize. Screen.width/2 is integer division, so 1921 gives 960.
	/// </summary>
	private void initScreen(){

		//Compute anchor rect origin and rect
		if(anchor == TextAnchor.UpperLeft  || anchor == TextAnchor.MiddleLeft  || anchor == TextAnchor.LowerLeft ){
			groupRect.x = anchorOffset.x;
		}else	if(anchor == TextAnchor.UpperCenter  || anchor == TextAnchor.MiddleCenter  || anchor == TextAnchor.LowerCenter ){
			groupRect.x = (Screen.width /2 ) + anchorOffset.x;
		}else	if(anchor == TextAnchor.UpperRight  || anchor == TextAnchor.MiddleRight  || anchor == TextAnchor.LowerRight ){
			groupRect.x = Screen.width + anchorOffset.x;
		}
		
		if(anchor == TextAnchor.UpperLeft  || anchor == TextAnchor.UpperCenter  || anchor == TextAnchor.UpperRight ){
			groupRect.y = anchorOffset.y;
		}else	if(anchor == TextAnchor.MiddleLeft  || anchor == TextAnchor.MiddleCenter  || anchor == TextAnchor.MiddleRight ){
			groupRect.y = (Screen.height /2 ) + anchorOffset.y;
		}else	if(anchor == TextAnchor.LowerLeft  || anchor == TextAnchor.LowerCenter  || anchor == TextAnchor.LowerRight ){
			groupRect.y = Screen.height + anchorOffset.y;
		}
	
		groupRect.width = areaSize.x;
		groupRect.height = areaSize.y;
	}

	public void  ShowPoi()    {
		if (camera360==null)
			return;
		// Camera.main is captured here, so HidePoi turns back on the camera that was main when the
		// view opened.
		currentCamera = Camera.main;
		camera360.transform.position = target.position;
		if (currentCamera!=null && disableMainCamera)
			currentCamera.gameObject.SetActive(false);
		camera360.gameObject.SetActive(true);
		state = poiState.on;
		// messageOn is sent only when it has a target.
		if (messageOn.target!=null)
			messageOn.Send();
		if(overideMainMenu!= null)
		{
			overideMainMenu.IsMasked=true;
		}

		if(useResourceLoad){
			StartCoroutine(LoadAndReplaceMaterials());
		}

		//world pastilles
		if(pastilleItems != null)
		{
			foreach(PastilleItem current in pastilleItems)
			{
				if(current.isActive)
				{
					// A pastille with no model of its own uses defaultPastille.
					GameObject newPastille = Instantiate( current.pastilleModel==null?defaultPastille:current.pastilleModel);
					instanciatedObjects.Add(newPastille);
					// The instantiated object must carry a ClickListener; each SendMessageObject
					// becomes a ClickListenerItem, with param passed as argument.
					ClickListener listener = newPastille.GetComponent<ClickListener>();
					listener.items = System.Array.ConvertAll<SendMessageObject,ClickListenerItem>(current.messages,delegate(SendMessageObject input)
						{ return new ClickListenerItem{target = input.target, message = input.message ,argument = input.param}; });
					newPastille.transform.parent = this.transform;
					// The order matters. The pastille is first rotated in its own space, with
					// verticalInclination about x and horizontalInclination about y. It then moves
					// distanceFromCenter along its rotated forward axis and is finally shifted by
					// target's world position.
					newPastille.transform.Rotate(new Vector3(current.verticalInclination,current.horizontalInclination, 0),Space.Self);
					newPastille.transform.Translate(0,0,current.distanceFromCenter,Space.Self);
					newPastille.transform.Translate(target.position.x,target.position.y,target.position.z,Space.World);
					if(current.texture != null)
					{
						newPastille.renderer.material.mainTexture = current.texture;
					}
				}
			}
		}
		
		// The rotation of target is reset on every show to x 270 plus rotationOffset about z.
		target.rotation = Quaternion.Euler(270, 0, rotationOffset);

		foreach( BasicMenuButton item in controlButtons)
		{
			item.enabled = true;
		}
		
	} 
	
	public void  HidePoi()
	{
		if (camera360==null)
			return;

		if(useResourceLoad)
		{
			// StartCoroutine runs up to the first yield at once, so the textures are cleared and
			// isUnloadingAsset is set before HidePoi goes on.
			StartCoroutine(unloadMaterialsCoroutine());
		}

		camera360.gameObject.SetActive(false);
		if (currentCamera!=null && disableMainCamera)
			currentCamera.gameObject.SetActive(true);
		state = poiState.off;
		if (messageOff.target!=null)
			messageOff.Send();
		if(overideMainMenu)
		{
			overideMainMenu.IsMasked=false;
		}

		//remove current items
		foreach(GameObject current in instanciatedObjects)
		{
			GameObject.Destroy(current);
		}
		instanciatedObjects.Clear();

		//control panel
		foreach( BasicMenuButton item in controlButtons)
		{
			item.enabled = false;
		}
		
	}
	
	IEnumerator LoadAndReplaceMaterials(){
		isLoading = true;

		if(loadingUi!= null)
		{
			loadingUi.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedSoftware;
			loadingUi.enabled = true;
		}

		// Polls once per fixed update until no instance is unloading.
		while(isUnloadingAsset)
		{
			yield return new WaitForFixedUpdate();
		}

		// Two frames end before loading starts, so the loading UI just enabled is drawn first.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		bool result = true;
		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();
		if(targetRenderer == null)
		{
			Debug.Log(name + ": No Renderer found");
			result = false;
			isLoading = false;
			if(loadingUi != null)
			{
				loadingUi.enabled = false;
			}
			yield break;
		}
		
		// With no materials, the loading UI is hidden but the coroutine goes on; the loop below
		// then does nothing.
		if(targetRenderer.materials.Length == 0)
		{
			Debug.Log(name + ": No Materials found");
			result = false;
			isLoading = false;
			if(loadingUi != null)
			{
				loadingUi.enabled = false;
			}
		}
		// An empty resourcePath stays empty: textures are then at the top of Resources.
		if(resourcePath.Length > 0 && resourcePath[resourcePath.Length -1] != '/')// add / if forgotten
		{
			resourcePath += '/';
		}
		foreach(Material m in targetRenderer.materials)
		{
			// The " (Instance)" suffix on renderer materials is stripped, so material "Sky
			// (Instance)" with resourcePath "Pano/" loads "Pano/Sky".
			Texture tex =  Resources.Load(resourcePath + m.name.Replace(" (Instance)",string.Empty), typeof(Texture)) as Texture;
			if(tex == null)
			{
				Debug.Log(name + ": no texture found ->"+ resourcePath +'/' +m.name.Replace(" (Instance)",string.Empty));
				result=false;
			}
			else
			{
				m.mainTexture = tex;
			}
		}
		// Runs after the swaps, so textures no longer referenced by any material can be freed.
		Resources.UnloadUnusedAssets();
		isLoading = false;

		if(loadingUi != null)
		{
			loadingUi.enabled = false;
		}

		if(!result)
		{
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}
	
 	IEnumerator unloadMaterialsCoroutine()
	{ 
		// Set before the first yield, so a load started in the same frame waits.
		isUnloadingAsset = true;
		bool result = true;
		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();

		if(targetRenderer == null)
		{
			Debug.Log(name + ": No Renderer found");
			result = false;
			isUnloadingAsset = false;
			// This early exit clears the flag too; otherwise loads would wait forever.
			yield break;
		}
		
		if(targetRenderer.materials.Length == 0)
		{
			Debug.Log(name + ": No Materials found");
			result = false;
		}
		
		foreach(Material m in targetRenderer.materials)
		{
			m.mainTexture =null;
		}
		
		AsyncOperation op = Resources.UnloadUnusedAssets();
		op.priority = 0;
		
		yield return op;
		
		// The flag is cleared only after the unload operation completes.
		isUnloadingAsset = false;
		if(!result)
		{
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}

	/// <summary>
	/// A synchronous variant: it neither sets isUnloadingAsset nor waits for the unload operation
	/// to finish.
	/// </summary>
	private void unloadMaterials()
	{ 
		bool result = true;
		MeshRenderer targetRenderer = target.GetComponent<MeshRenderer>();

		if(targetRenderer == null)
		{
			Debug.Log(name + ": No Renderer found");
			result = false;
		}
		
		if(targetRenderer.materials.Length == 0)
		{
			Debug.Log(name + ": No Materials found");
			result = false;
		}
		
		foreach(Material m in targetRenderer.materials)
		{
			m.mainTexture =null;
		}
		
		AsyncOperation op = Resources.UnloadUnusedAssets();
		op.priority = 0;
		
		if(!result)
		{
			Debug.Log("Error[" + name + "] while loading " + resourcePath);
		}
	}
}
