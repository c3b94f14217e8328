/*
 * Runs a list of enable and disable commands on target objects or their children when Next is
 * called, either by hand or after a delay on enable. It can then send one message and switch its
 * own object off.
 */
using UnityEngine;

[System.Serializable]
public class GotoNextItem {
	public GameObject target;
	
	public enum gotoAction
	{
		Enable,
		Disable,
		EnableChild,
		DisableChild
	}
	public gotoAction action;
	
	public GotoNextItem(){}
	
	/// <summary>
	/// A command with no target is skipped without a log.
	/// </summary>
	public void DoAction(){
	
		if(target != null) //check if target exist
		{
			switch(action)
			{
				case gotoAction.Enable:
					target.SetActive(true);
				break;
				
				case gotoAction.Disable:
					target.SetActive(false);
				break;
			
				case gotoAction.EnableChild:
					SetChild(true);
				break;
				
				case gotoAction.DisableChild:
					SetChild(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Only direct children change; grandchildren keep their own active flags.
	/// </summary>
	private void SetChild(bool state){
		foreach (Transform child in target.transform) {
			child.gameObject.SetActive(state);
		}
	}
	
}

[AddComponentMenu("Telletia/Interactions/Goto Next Behaviour")]
public class GotoNextBehaviour : MonoBehaviour {
	
	public bool autoStart = false;
	public float delay = 0.0f;
	public bool autoDisable = false;
	
	public GotoNextItem[] commands;
	
	public bool sendMessageWhenDone = false;
	public SendMessageObject message;
	
	/// <summary>
	/// This runs on every enable, so each reactivation schedules Next again.
	/// </summary>
	void OnEnable(){
		if(autoStart){
			Invoke("Next",delay);
		}
	}
	
	public void Next()
	{
		foreach(GotoNextItem item in commands)
		{
			item.DoAction();
		}
		if(sendMessageWhenDone){
			message.Send();
		}
		// The message is sent before the object is switched off.
		if(autoDisable){
			this.gameObject.SetActive(false);
		}
	}
}
