/*
 * Swaps a renderer's main texture by distance to the camera. Beyond zoomLimit2 it uses localTex1,
 * between the limits localTex2, and nearer than zoomLimit1 a texture downloaded from serverAddress
 * plus fileName once the download succeeds.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Telletia/LOD/Texture LOD")]
public class TextureLOD : MonoBehaviour 
{
	public float zoomLimit1 = 10.0f;
	public float zoomLimit2 = 25.0f;

	public Texture2D localTex1;
	public Texture2D localTex2;

	public string serverAddress;
	public string fileName;

	public Transform mainCameraPos;
	private Transform thisTransform;
	private WWW www;
	private Texture2D downloadedTexture;
	
	void Start ()
	{
		thisTransform = transform;
		if (mainCameraPos == null && Camera.main != null) mainCameraPos = Camera.main.transform;
	}
	
	void Update () 
	{
		// With no camera set, it keeps looking for the main camera each frame and changes no
		// texture.
		if (mainCameraPos == null)
		{
			if (Camera.main != null) mainCameraPos = Camera.main.transform;
		}
		else
		{
			// the closest condition
			float dist = Vector3.Distance(thisTransform.position, mainCameraPos.position);
			if (dist < zoomLimit1)
			{
				// downloarding 
				if (www == null)		
				{
					StartDownloading();
				}
				// downloading completed
				else
				{
					if (downloadedTexture != null)
					{
						renderer.material.mainTexture = downloadedTexture;
					}
				}
			}
			// the medium condition
			else if (dist < zoomLimit2)
			{
				renderer.material.mainTexture = localTex2;
			}
			// the far condition
			else
			{
				renderer.material.mainTexture = localTex1;
			}
		}
	}

	// texture download start
	void StartDownloading()
	{
		if (www == null)
		{
			string path = serverAddress + fileName;
			www = new WWW(path);
			StartCoroutine(WaitForCompletedDownload(www));
		}
	}

	// texture download wait
	IEnumerator WaitForCompletedDownload(WWW www)
	{
		yield return www;
	
		if(string.IsNullOrEmpty(www.error))
		{
			downloadedTexture = www.texture;
		}
	}
}
