using UnityEngine;

/// <summary>
/// The iOS document viewer; OpenDocBehaviour only holds a reference to it, the Android viewer
/// (FileReader) does the opening.
/// </summary>
public class TelletiaOpenDocBehaviour : MonoBehaviour {
}
