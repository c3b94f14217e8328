/*
 * Plays full-screen movies by path through Handheld, by index, by string or as the whole list, and
 * can send one message when playback calls are done.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Play Mobile Videos")]
public class PlayMobileVideos : MonoBehaviour {
	
	public bool autoPlay = false;
	public float delay = 0.1f;
		
	public bool sendMsgWhenDone = false;
	public SendMessageObject message;
		
	public string[] m_videoListe;
		
	public FullScreenMovieControlMode controlMode;
	public Color backgroundColor = Color.black ;
	public FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit;

	
	// Use this for initialization
	void Start () {
		// A message with no target is aimed at this transform, so Send always has a receiver.
		if(message.target == null)
		{
			message.target = this.transform;
		}
		if(autoPlay){
			Invoke("PlayAllVideo",delay);
		}
	}

	public void PlayVideoByButton()
	{
		Debug.Log("Which script is calling this inexisting one?");
	}
	
	public void PlayVideoById(int id)
	{
		// Invalid ids are only logged; a valid id plays as PlayCustomVideo does.
		if(id >= m_videoListe.Length || id < 0)
		{
			Debug.Log("Video Id does not exist");
			return;
		}
		PlayCustomVideo(m_videoListe[id]);
	}

	public void PlayCustomVideo(string str)
	{
		Debug.Log("PlayMobileVideos:PlayCustomVideo(string str) ne fonctionne pas en mode editor");
		Handheld.PlayFullScreenMovie(str, backgroundColor, controlMode, scalingMode);
		// The message is sent right after the PlayFullScreenMovie call returns.
		if(sendMsgWhenDone)
		{
			message.Send();
		}
	}
		
	
	public void PlayAllVideo()
	{
		if(m_videoListe.Length == 0)
		{
			return;
		}
		// Videos are started in list order, one call each.
		foreach(string video in m_videoListe)
		{
			Debug.Log("PlayMobileVideos:PlayAllVideo() ne fonctionne pas en mode editor");
			Handheld.PlayFullScreenMovie(video, backgroundColor, controlMode, scalingMode);
		}
		// One message goes after the whole list, not one per video.
		if(sendMsgWhenDone)
		{
			message.Send();
		}
	}
}
