/*
 * Holds a list of SendMessageObject entries and sends all of them in one go, either after delay
 * when the component is enabled with autoStart or when SendAllMessages is called. Start points any
 * entry without a target at this object's transform.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Communication/Send Message Behaviour")]
public class SendMessageBehaviour : MonoBehaviour
{
	public bool autoStart = false;
	public float delay = 0.0f;
	public bool autoDisable = false;
	public SendMessageObject[] messages;

	void Start()
	{
		// verify valid message target else send it to this gameobject
		foreach (SendMessageObject message in messages)
		{
			if (message.target == null)
			{
				message.target = transform;	
			}
		}
	}

	void OnEnable()
	{
		if ( autoStart )
		{
			Invoke("SendAllMessages", delay);
		}
	}
	
	public void SendAllMessages()
	{
		foreach (SendMessageObject message in messages)
		{
			message.Send();
		}
	}

	public void CancelSendMessageInvoke()
	{
		CancelInvoke();
	}
	
	void SendMessagesDelayed()
	{
		// Cancels pending invokes first, so repeated calls restart the delay instead of stacking
		// several sends.
		CancelInvoke();
		Invoke("SendAllMessages", delay);
	}
}
