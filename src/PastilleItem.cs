/*
 * Serializable data for one pastille: model, texture, placement angles and distance, an active
 * flag, and messages to send.
 */
using UnityEngine;

[System.Serializable]
public class PastilleItem
{
	public string name = string.Empty;
	public GameObject pastilleModel;
	public Texture texture;
	public float horizontalInclination = 0f;
	public float verticalInclination = 0f;
	public float distanceFromCenter = 0f;
	public bool isActive = true;
	public SendMessageObject[] messages;
	
	public void Send(){
		
		foreach(SendMessageObject m in messages){
			// Calls SendMessage directly instead of SendMessageObject.Send, so every entry needs a
			// target.
			m.target.SendMessage(m.message, m.param);
		}
	}
}
