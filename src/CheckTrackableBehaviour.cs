/*
 * Sends one of two message sets, based on the trackable's status at call time: DETECTED or TRACKED
 * fires every visibleMessages entry, and any other status fires every notVisibleMessages entry.
 */
using UnityEngine;
using Vuforia;

public class CheckTrackableBehaviour : MonoBehaviour
{
    public TrackableBehaviour trackable;
    public SendMessageObject[] visibleMessages;
    public SendMessageObject[] notVisibleMessages;

    /// <summary>
    /// When set, each enable runs the check immediately.
    /// </summary>
    public bool checkOnEnable = true;

    void OnEnable(){
        if(checkOnEnable){
            CheckTrackable();
        }
    }

    public void CheckTrackable(){
        if(trackable.CurrentStatus == TrackableBehaviour.Status.DETECTED || trackable.CurrentStatus == TrackableBehaviour.Status.TRACKED){
            foreach(SendMessageObject msg in visibleMessages){
                msg.Send();
            }
        }
        else{
            foreach(SendMessageObject msg in notVisibleMessages){
                msg.Send();
            }
        }
    }

}
