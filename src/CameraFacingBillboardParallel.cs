using UnityEngine;

[AddComponentMenu("Telletia/Animation/Parallel Billboard")]
public class CameraFacingBillboardParallel : MonoBehaviour
{
    public Camera cameraToLookAt;
	public bool changeOnlyYaw = true ;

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
		// Faces the same way as the camera's back vector rather than toward its position, so every
		// billboard is parallel to the view plane whatever its place on screen.
		transform.LookAt(transform.position + cameraToLookAt.transform.rotation * Vector3.back,
			changeOnlyYaw ? Vector3.up : cameraToLookAt.transform.rotation * Vector3.up) ;
	}
}
