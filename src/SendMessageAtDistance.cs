/*
 * Sends onEnterMessage when target comes within activeDistance and onExitMessage when it leaves.
 * The sent flag stops either message from repeating while the state holds. With once set, the
 * component disables itself right after the first enter message, so no exit message follows. The
 * two private toggles re-enable or disable it and are reachable only by name through Unity
 * messaging.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Communication/Send Message At Distance")]
public class SendMessageAtDistance : MonoBehaviour
{
	public Transform target;
	public float activeDistance = 10.0f;
	public bool once;
	public SendMessageObject onEnterMessage;
	public SendMessageObject onExitMessage;
	
	private Transform thisTransform;
	private bool isActive;
	private bool sent;

	void Start()
	{
		thisTransform = transform;
	}

	void Update()
	{
		// Strict less-than, so a target exactly at activeDistance counts as outside.
		isActive = Vector3.Distance(target.position, thisTransform.position) < activeDistance;
		if (isActive)
		{
			if (!sent)
			{
				onEnterMessage.Send();
				sent = true;
				if (once)
				{
					enabled = false;	
				}
			}
		}
		else if (sent && !once)
		{
			onExitMessage.Send();
			sent = false;
		}
	}
	
	void StartSendMessageAtDistance()
	{
		enabled = true;
	}

	void StopSendMessageAtDistance()
	{
		enabled = false;
	}
}
