using UnityEngine;

/**
 * xARM proxy script, executed within the Unity editor.
 */
[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour {
}
