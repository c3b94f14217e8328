/*
 * Renders an Animation clip frame by frame from one camera and saves each frame as a numbered PNG.
 * StartRecord runs Init once, which checks the settings, spaces sample times evenly over the clip,
 * switches off the other cameras and builds the render and read-back textures. LateUpdate then
 * works only in play mode: each frame it poses the clip, renders and writes one image until the
 * clip length is passed. StopRecord restores the cameras, removes a FollowTransform it added and
 * frees the textures.
 */
using System;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class CaptureFrames : MonoBehaviour {
	private float m_currentFrame;

	public Definition m_definition;
	public Camera useCamera;
	public Animation animation;
	public string animationName;
	public int nbFrames;
	public string m_cheminSortie;
	public bool m_useDirect3D11;
	public enum Definition {
		_720p,
		_1080p,
		_UHD,
		_4K
	};

	bool m_start;
	float m_increment;
	int m_nameFrame;

	bool m_isInit;

	bool[] m_oldCameraState;
	Camera[] m_cameras;
	bool m_addedFollowTransform;

	public FollowTransform.FaceAxis matchAxis = FollowTransform.FaceAxis.Zforward_Yup;
	public bool m_invertForwardAxis = true;
	public bool m_faceForward = true;
	public float nombreImageSeconde = 24;
	
	string m_nbChiffre;
	public string m_prefixFrame = "frame_";
	string m_path = string.Empty;
	RenderTexture m_renderTexture;
	Texture2D m_screenshot;

	byte[] m_bytes;
	int m_currentHeight;
	int m_currentWidth;

	 void Awake ()
	{
		// Only an empty output path gets the default. Application.dataPath ends in the Assets
		// folder, so the second-to-last segment is the project folder name, which gives
		// MyPictures/<project>.
		if(m_cheminSortie == string.Empty)
		{
			string[] splitedPath = Application.dataPath.Split('/');
			string projectName = splitedPath[splitedPath.Length-2];
			m_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), projectName);
			if(!Directory.Exists(m_path)){
				Directory.CreateDirectory(m_path);
			}
			m_cheminSortie = m_path;
		}
	}

	bool Init()
	{
		// Padding format for file numbers: nbFrames 240 has three digits, giving "000", so frame 7
		// is named frame_007.
		int nb_chiffre = nbFrames.ToString().Length;
		m_nbChiffre = string.Empty;
		for(int i=0; i<nb_chiffre;i++)
		{
			m_nbChiffre+= "0";
		}

		if(animation == null)
		{
			Debug.LogError("Animation null, impossible de lancer la capture d'image.");
			return false;
		}

		if(animationName == string.Empty)
		{
			Debug.LogError("animationName pas renseigné, impossible de lancer la capture d'image.");
			return false;
		}

		if(nbFrames <=0)
		{
			Debug.LogError("Nombre de frames invalide ( nbFrames <= 0 )");
			return false;
		}
		// Seconds between samples: a 10 s clip with 240 frames gives about 0.0417 s per image.
		m_increment = animation[animationName].length/nbFrames;
		m_currentFrame = 0;
		m_nameFrame = 0;
		m_cameras = GameObject.FindObjectsOfType<Camera>();
		m_oldCameraState = new bool[m_cameras.Length];

		// Each camera's active state is saved before it is switched off, so StopRecord can restore
		// it by the same index.
		for(int i=0; i< m_cameras.Length; i++)
		{
			m_oldCameraState[i] = m_cameras[i].gameObject.activeSelf;
			m_cameras[i].gameObject.SetActive(false);
		}

		useCamera.gameObject.SetActive(true);

		// A FollowTransform is added only when the camera has none, and the flag records that so
		// StopRecord removes only its own.
		if(useCamera.gameObject.GetComponent<FollowTransform>() == null)
		{
			m_addedFollowTransform = true;
			FollowTransform mft = useCamera.gameObject.AddComponent<FollowTransform>();
			mft.targetTransform = animation.transform;
			mft.faceForward = m_faceForward;
			mft.invertForwardAxis = m_invertForwardAxis;
			mft.targetMatchAxis = matchAxis;	
		}

		else
		{
			m_addedFollowTransform = false;
		}

		m_currentHeight = GetHeight(m_definition);
		m_currentWidth = GetWidth(m_definition);
		m_renderTexture = new RenderTexture(m_currentWidth, m_currentHeight,24);
		m_renderTexture.antiAliasing = 8;
		m_screenshot = new Texture2D(m_currentWidth, m_currentHeight, TextureFormat.RGB24, false);

		m_isInit = true;
		Debug.LogWarning("Writing frames in : " + m_cheminSortie);

		return true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LateUpdate()
	{
		if(!m_start || !Application.isPlaying)
			return;

		// Speed 0 holds the clip still at the chosen time, so each frame shows a set pose rather
		// than playing on; Sample applies that pose now, before the camera renders.
		animation[animationName].time = m_currentFrame;
		animation[animationName].speed = 0;
		animation.Play(animationName);
		animation.Sample();
		// ReadPixels copies from RenderTexture.active, so the camera's target must be made active
		// before reading. Both are cleared afterwards so the camera draws to the screen again.
		useCamera.targetTexture = m_renderTexture;
		RenderTexture.active = useCamera.targetTexture;
		useCamera.Render();
		m_screenshot.ReadPixels(new Rect(0, 0, m_currentWidth, m_currentHeight), 0, 0);
		m_screenshot.Apply();
		useCamera.targetTexture = null;
		RenderTexture.active = null;
		m_bytes = m_screenshot.EncodeToPNG();
		File.WriteAllBytes(Path.Combine(m_cheminSortie, m_prefixFrame + m_nameFrame.ToString(m_nbChiffre) +".png"), m_bytes);

		// Images keep coming while the time has not gone past the clip length, so a time landing
		// exactly on the length still gets its image.
		m_currentFrame += m_increment;
		m_nameFrame++;
		if (m_currentFrame > animation[animationName].length )
		{
			StopRecord();
		}
		 
	}
	
	[ContextMenu("StartRecord")]
	public void StartRecord()
	{

		if (m_useDirect3D11)
		{
			Debug.LogError("RenderTextures with antialiasing don't work under Direct3D11");
		}
		else
		{
			if (!m_isInit)
				if (!Init())
					return;

			m_start = true;
		}
	}

	[ContextMenu("StopRecord")]
	public void StopRecord()
	{
		m_start = false;
		// Nothing to restore or free before Init has run.
		if(!m_isInit)
			return;
		for(int i=0; i< m_cameras.Length; i++)
		{
			m_cameras[i].gameObject.SetActive(m_oldCameraState[i]);
		}

		if(m_addedFollowTransform)
			Destroy(useCamera.GetComponent<FollowTransform>());

		Destroy(m_renderTexture);
		Destroy(m_screenshot);
		// Clearing the flag makes the next StartRecord run Init again and build new textures.
		m_isInit = false;
	}

	/// <summary>
	/// Frees the textures when the object is destroyed, even during a recording.
	/// </summary>
	void OnDestroy()
	{
		GameObject.Destroy(m_renderTexture);
		GameObject.Destroy(m_screenshot);
	}

	private int GetHeight(Definition p_definition)
	{
		switch(p_definition)
		{
		case Definition._1080p: return 1080;
		case Definition._4K: return 2160;
		case Definition._720p: return 720;
		case Definition._UHD: return 2160;
		default: return 0;
		}
	}
	private int GetWidth(Definition p_definition)
	{
		switch(p_definition)
		{
		case Definition._1080p: return 1920;
		// _4K is 4096 wide while _UHD is 3840, and both are 2160 high; any other value gives 0.
		case Definition._4K: return 4096;
		case Definition._720p: return 1280;
		case Definition._UHD: return 3840;
		default: return 0;
		}
	}
}
