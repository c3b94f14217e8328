// Stands in for NGUI's UICamera: the object that gets the events nothing else took.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject fallThrough;
}
