/*
 * On Start, streams the first webcam into target's material at a requested 640x480 and 30 fps and
 * logs every device name. ChangeWebcam cycles to the next device through a coroutine that stops
 * the texture, waits two end-of-frame points, then renames and restarts the same WebCamTexture.
 * Nothing starts without a target or at least one device.
 */
using UnityEngine;
using System.Collections;

public class WebcamManager : MonoBehaviour
{
	private WebCamTexture wcamTex;
	private WebCamDevice[] devices;
	/// <summary>
	/// Stays -1 until a camera has started.
	/// </summary>
	private int currentDevice = -1;
	public Renderer target;

	void Start()
	{
		devices = WebCamTexture.devices;
		if (target == null)
		{
			return;
		}
		if (devices.Length > 0)
		{
			// Unity treats these sizes and the frame rate as requests, and the device may use the
			// closest mode it supports.
			wcamTex = new WebCamTexture(devices[0].name, 640, 480, 30);
			target.material.mainTexture = wcamTex;
			wcamTex.Play();
			currentDevice = 0;
			Debug.Log("Webcams Found :");
			foreach (WebCamDevice device in devices)
			{
				Debug.Log(device.name);
			}
		}
	}
	
	public void ChangeWebcam()
	{
		StartCoroutine(DoAction());
	}
	
	public IEnumerator DoAction() 
	{
		if (target == null || devices.Length == 0)
		{
			yield break;
		}
		// Wraps around, so with three devices the index goes 0, 1, 2, 0.
		currentDevice = (currentDevice + 1 < devices.Length) ? (currentDevice + 1) : 0;
		wcamTex.Stop();
		Debug.Log("Stop webcam");
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		wcamTex.deviceName = devices[currentDevice].name;
		wcamTex.Play();
		Debug.Log("Starting webcam " + devices[currentDevice].name);
	}
}
