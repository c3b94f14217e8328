/*
 * Shows or hides every Renderer on this object and its children according to the tracking status
 * of the TrackableBehaviour on the same object. Start registers for status changes and hides the
 * renderers at once, so content stays invisible until the first detection.
 */
using UnityEngine;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class TrackableEventHandler : MonoBehaviour,
                                     Vuforia.ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
    
    private Vuforia.TrackableBehaviour mTrackableBehaviour;

    #endregion // PRIVATE_MEMBER_VARIABLES
    
	#region MONOBEHAVIOUR_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
      	
      OnTrackingLost();        	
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
		// Only DETECTED and TRACKED count as found; EXTENDED_TRACKED and every other status hide
		// the content.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
				newStatus == Vuforia.TrackableBehaviour.Status.TRACKED)
		{
            OnTrackingFound();
        }
		else
		{
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS
        
    private void OnTrackingFound()
    {
        // GetComponentsInChildren includes this object itself and by default skips inactive
        // children, so renderers under inactive objects are not switched.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
      
        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }
        
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
    }
    
    
    private void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
        
        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }
        
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

    #endregion // PRIVATE_METHODS
}
