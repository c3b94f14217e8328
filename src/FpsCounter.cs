/*
 * Counts frames in Update. Once more than one second of frame time has built up, it writes frames
 * per accumulated second to the attached GUIText and resets both counters. For example, 61 frames
 * over 1.01 s shows "60.40 FPS".
 */
using UnityEngine;
using System;

[AddComponentMenu("Telletia/Debug/Fps Counter")]
[RequireComponent(typeof(GUIText))]
public class FpsCounter : MonoBehaviour
{
	private GUIText thisGuiText;
	private float fps;

	private int imagesCount;
	private float imagesTime;

	void Start()
	{
		thisGuiText = guiText;
	}

	void Update()
	{
		imagesCount++;
		imagesTime += Time.deltaTime;
		if (imagesTime > 1)
		{
			fps = imagesCount / imagesTime;
			string results = String.Format("{0:F2} FPS", fps);
			thisGuiText.text = results;
			Reset();
		}
	}

	void Reset()
	{
		imagesCount = 0;
		imagesTime = 0;
	}
}
