/*
 * An empty component with no fields or behaviour.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Inertial Mouvement Unit")]
public class InertialMouvementUnit : MonoBehaviour {
	
}
