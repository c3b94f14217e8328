/*
 * Serializable target, method name and string argument; Send does nothing when the target is null
 * or the message is empty.
 */
using UnityEngine;

[System.Serializable]
public class SendMessageObject{
	
	public Transform target;
	public string message = string.Empty;
	public string param = string.Empty;
	
	public void Send(){
		if(target != null && message != string.Empty){
			target.SendMessage(message, param);
		}
	}
}
