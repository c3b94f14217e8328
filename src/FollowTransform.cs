/*
 * Moves this object onto targetTransform every frame, plus an offset, and with faceForward also
 * copies the target's orientation through a chosen axis mapping. The FaceAxis value names which
 * target axis becomes this object's forward (local Z) and which becomes its up, and the two invert
 * flags negate either of them.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Navigation/Follow Transform")]
public class FollowTransform : MonoBehaviour
{
	// Public
	public Transform targetTransform;	// The transform that this script will attempt to follow
	/// <summary>
	/// Added in world axes, so it does not turn with the target.
	/// </summary>
	public Vector3 offset = Vector3.zero;	// Any offset vector
	
	public enum FaceAxis {
		Xforward_Yup,
		Xforward_Zup,
		Yforward_Xup,
		Yforward_Zup,
		Zforward_Xup,
		Zforward_Yup
	};
	public FaceAxis targetMatchAxis = FaceAxis.Zforward_Yup ;
	public bool faceForward = false ;
	public bool invertForwardAxis = false ;
	public bool invertUpAxis = false ;
	
	// Private
	private Transform thisTransform;	// The transform of this gameObject
	
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform ; 
	}
	
	// Update is called once per frame
	void Update () 
	{	
		thisTransform.position = targetTransform.position + offset ;
		
		if(faceForward) {	
			// Sign factors for the chosen target axes; -1 points this object the opposite way
			// along that axis.
			float forward = (invertForwardAxis) ? -1 : 1 ;
			float up = (invertUpAxis) ? -1 : 1 ;
			
			switch(targetMatchAxis) {
				case FaceAxis.Xforward_Yup :
					// Example: with invertForwardAxis set, this object's Z points along the
					// target's left and its Y along the target's up.
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.right, up * targetTransform.up) ;
					break ;		
				case FaceAxis.Xforward_Zup :
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.right, up * targetTransform.forward) ;
					break ;					
				case FaceAxis.Yforward_Xup :
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.up, up * targetTransform.right) ;
					break ;						
				case FaceAxis.Yforward_Zup :
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.up, up * targetTransform.forward) ;
					break ;						
				case FaceAxis.Zforward_Xup :
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.forward, up * targetTransform.right) ;
					break ;						
				case FaceAxis.Zforward_Yup :
					thisTransform.rotation = Quaternion.LookRotation(forward * targetTransform.forward, up * targetTransform.up) ;
					break ;						
			}
		
		
		}
	}
}
