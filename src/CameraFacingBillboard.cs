using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera cameraToLookAt;

	// Use this for initialization
	void Start () 
	{		
		//. auto
		if(cameraToLookAt == null)
  			cameraToLookAt = Camera.main;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Only the vertical difference survives, so the object turns around the world Y axis and
	    // stays upright instead of tilting toward the camera.
	    Vector3 vec = cameraToLookAt.transform.position - transform.position;
        vec.x = vec.z = 0.0f;

        transform.LookAt (cameraToLookAt.transform.position - vec);  
	}
}
