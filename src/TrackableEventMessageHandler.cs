/*
 * Forwards tracking changes of the TrackableBehaviour on this object as SendMessage calls to
 * configured targets, and can make another transform follow this one while tracked. Each
 * TargetMessageList gives a receiver plus found and lost method names and a string argument. Start
 * registers the handler and records the current status and the follow target's starting pose;
 * OnTrackableStateChanged updates the status that Update reads and restores that pose on loss.
 */
using UnityEngine;

[System.Serializable]
public class TargetMessageList{
    public Transform target;
    public string foundMessage = "TrackableFound";
    public string lostMessage = "TrackableLost";
    public string param = string.Empty;
}

public class TrackableEventMessageHandler : MonoBehaviour, Vuforia.ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
    
    public bool forceCopyOnTargetTransform = false;
    public Transform target;
    private Vuforia.TrackableBehaviour.Status currentStatus;
    private Vector3 originalTargetPosition;
    private Quaternion originalTargetRotation;

    public TargetMessageList[] targetsList;
    
    private Vuforia.TrackableBehaviour mTrackableBehaviour;

    #endregion // PRIVATE_MEMBER_VARIABLES
    
    #region MONOBEHAVIOUR_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
            currentStatus = mTrackableBehaviour.CurrentStatus;
        }
        if(target != null){
            originalTargetPosition = target.position;
            originalTargetRotation = target.rotation;
        }
    }

    #endregion // MONOBEHAVIOUR_METHODS
    
    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
        Vuforia.TrackableBehaviour.Status previousStatus,
        Vuforia.TrackableBehaviour.Status newStatus)
    {

        // Events that arrive while this object is inactive are dropped, so currentStatus keeps its
        // older value until the next event.
        if(!gameObject.activeInHierarchy){
            return;
        }

        currentStatus = newStatus;
        // Unlike TrackableEventHandler, EXTENDED_TRACKED counts as found here.
        if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
                newStatus == Vuforia.TrackableBehaviour.Status.TRACKED ||
                newStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
            // On loss, the follower goes back to the world pose captured in Start.
            if(forceCopyOnTargetTransform && target != null){
                target.position = originalTargetPosition;
                target.rotation = originalTargetRotation;
            }
        }
    }

    #endregion // PUBLIC_METHODS




    void Update(){
        if(!forceCopyOnTargetTransform){
            return;
        }
    // While found, the follower copies this object's world position and rotation every frame.
    if (currentStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
                currentStatus == Vuforia.TrackableBehaviour.Status.TRACKED ||
                currentStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED){
            target.position = transform.position;
            target.rotation = transform.rotation;
		}
    }

    #region PRIVATE_METHODS
    
    private void OnTrackingFound()
    {
        if(targetsList != null){
            foreach(TargetMessageList tm in targetsList){
                if(tm.target){
                    // With Unity's default SendMessage options, an error is reported if no
                    // component on the target has that method; param is passed as the single
                    // argument.
                    tm.target.SendMessage(tm.foundMessage,tm.param);
                    Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
                }
            }
        }
    }
    
    
    private void OnTrackingLost()
    {
        if(targetsList != null){
            foreach(TargetMessageList tm in targetsList){
                if(tm.target){
                    tm.target.SendMessage(tm.lostMessage,tm.param);
                    Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
                }
            }
        }
    }

    #endregion // PRIVATE_METHODS
}
