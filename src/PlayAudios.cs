using UnityEngine;
using System.Collections;

[AddComponentMenu("Telletia/Interactions/Play Audios")]
[RequireComponent (typeof(AudioSource))]
public class PlayAudios : MonoBehaviour {
	
	public bool autoPlay = false;
	public float delay  = 0.1f;
		
	public bool sendMsgWhenDone = false;
	public SendMessageObject message;
		
	public AudioClip[] sources;
	
	public float volume = 1.0f;
		
	// Use this for initialization
	void Start () {
		// With no target set the finish message goes back to this object.
		if(message.target == null)
		{
			message.target = this.transform;
		}
		if(autoPlay){
			Invoke("PlayAllVideo",delay);
		}
	}

	public void PlayAudioById(int id)
	{
		// Ids outside 0..Length-1 are only logged; the clip that is playing keeps going.
		if(id >= sources.Length || id < 0)
		{
			Debug.Log("Audio Id does not exist");
			return;
		}
		
		this.audio.Stop();
		this.audio.clip = sources[id];
		this.audio.volume = volume;
		this.audio.Play();
	}

	public void PlayCustomAudio(AudioClip clip)
	{
		this.audio.Stop();
		this.audio.clip = clip;
		this.audio.volume = volume;
		this.audio.Play();
		
		if(sendMsgWhenDone)
		{
			CancelInvoke();
			// The finish message is timed on clip.length, so it does not follow pauses or pitch
			// changes; a null clip throws here.
			Invoke("SendFinishMessage",clip.length);
		}
	}
		
	
	public void PlayAllVideo()
	{
		if(sources.Length == 0)
		{
			return;
		}
		
		StartCoroutine(PlayAllAudioCoroutine());
	}
	
	IEnumerator PlayAllAudioCoroutine(){
	
		// Each clip is started in turn and waited on for its length.
		foreach(AudioClip clip in sources)
		{
			this.audio.clip = clip;
			this.audio.Play();
			yield return new WaitForSeconds(this.audio.clip.length);
		}
		if(sendMsgWhenDone)
		{
			message.Send();
		}
	}
	
	void SendFinishMessage()
	{
		message.Send();
	}
	
	public bool IsPlaying()
	{
		return this.audio.isPlaying;
	}
	
	/// <summary>
	/// Returns false, and sends nothing, when nothing was playing.
	/// </summary>
	public bool Stop(bool sendMsgIfRequired)
	{
		if(!this.audio.isPlaying)
		{
			return false;
		}
		this.audio.Stop();
		this.audio.clip = null;
		// A stopped clip sends no finish message later; the message goes now only when a clip was
		// playing and the caller asks for it.
		CancelInvoke("SendFinishMessage");
		if(sendMsgWhenDone && sendMsgIfRequired)
		{
			message.Send();
		}
		return true;
	}
}
