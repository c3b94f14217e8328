using UnityEngine;

public class RotateObject : MonoBehaviour {
	public Vector3 	rotationAxis = Vector3.up ; 	// The axis that this gameObject is to rotate around
	public float 	rotationSpeed = 1f ;		// Speed in degrees per second
	
	// Use this for initialization
	void Start () 
	{		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Angle is in degrees per second, and the axis is taken in local space, which is the
		// default for Rotate.
		transform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime) ;
	}
}
