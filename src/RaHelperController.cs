/*
 * Shows or hides a helper object depending on whether the tracked target is seen. Awake appends an
 * entry to the trackable's message handler, so that found sends Hide and lost sends Show to this
 * object, which then toggles m_raHelper.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaHelperController : MonoBehaviour {

	public GameObject m_raHelper;
	public ModeNode m_modeNode;

    void Awake() {
		TrackableEventMessageHandler trackableMessageHandler = m_modeNode.GetNavManager().trackable.GetComponent<TrackableEventMessageHandler>();

		if (trackableMessageHandler == null) {
			Debug.LogError("Impossible de rajouter les messages pour le RAHelper dans le trackable courrant. Le nav_manager a-t-il bien un trackable? Ce dernier a-t-il bien un TrackableEventMessageHandler?");
			return;
		}

        // The array is copied into a list because arrays cannot grow; existing entries stay first
        // and the new one goes last.
        List<TargetMessageList> modifiedMessagesList = new List<TargetMessageList>();

        foreach (TargetMessageList targetMessage in trackableMessageHandler.targetsList) {
			modifiedMessagesList.Add(targetMessage);
        }

		TargetMessageList m = new TargetMessageList();
        m.target = transform;
        m.foundMessage = "Hide";
        m.lostMessage = "Show";

		modifiedMessagesList.Add(m);
		trackableMessageHandler.targetsList = modifiedMessagesList.ToArray();
    }
	
	public void Show() {
		m_raHelper.SetActive(true);
    }
    
    public void Hide() {
		m_raHelper.SetActive(false);
    }
}
