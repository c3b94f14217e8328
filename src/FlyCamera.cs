/*
 * Moves and turns its object from keyboard and mouse input each frame, and can draw two sliders
 * that change the movement and turning speeds while running. Update reads the Horizontal, Jump and
 * Vertical axes into one vector and passes it to TranslateCamera. TranslateCamera moves through a
 * CharacterController when one is present and useCharacterController is on, and through
 * Transform.Translate otherwise. Mouse-look needs the left button held and the disableNavigation
 * flag clear, and OnGUI sets that flag while a slider is being dragged.
 */
using UnityEngine;

/// <summary>
///   <para>A camera gameobject that gives you fly controls.</para>
/// </summary>
public class FlyCamera : MonoBehaviour
{
	public float translateSpeed = 5f;

	public float rotateSpeed = 10f;

	public Transform cameraTransform;

	public bool interactiveSetup;

	public Limit translateSpeedLimits;

	public Limit rotateSpeedLimits;

	public GUISkin customSkin;

	public bool useCharacterController = true;

	private Transform thisTransform;

	private CharacterController thisController;

	private bool disableNavigation;

	private Vector3 previousMousePosition = Vector3.zero;

	private Vector3 currentMousePosition = Vector3.zero;

	private Vector3 initPosition = Vector3.zero;

	private Quaternion initRotation = Quaternion.identity;
	
	/// <summary>
	/// Captures the scene pose before any input moves the object, so that ResetInitialTransform can
	/// restore it.
	/// </summary>
	void Awake ()
	{
		initPosition = transform.position;
		initRotation = transform.rotation;
	}

	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		thisController = GetComponent< CharacterController >();
		if( thisController != null && useCharacterController )
		{
			thisController.enabled = true;
		}
	}

	void OnGUI ()
	{
		if( interactiveSetup )
		{
			if( customSkin != null )
			{
				GUI.skin = customSkin;
			}
			GUI.SetNextControlName( "translationSpeedSlider" );
			GUILayout.Label( "Modifier la vitesse de translation" );
			// The slider range comes from translateSpeedLimits; a return value that differs from
			// the current speed is how this GUI pass detects a drag.
			float newTranslateSpeed = GUILayout.HorizontalSlider( translateSpeed, translateSpeedLimits.min, translateSpeedLimits.max );
			if( newTranslateSpeed != translateSpeed ){
				// A slider moved this frame blocks mouse-look, so dragging a slider does not also
				// rotate the camera; the layout and repaint passes, where no slider moves, keep the flag.
				disableNavigation	= true;
				translateSpeed		= newTranslateSpeed;
			} else if( Event.current.type != EventType.Layout && Event.current.type != EventType.Repaint ) {
				disableNavigation = false;
			}
			
			GUI.SetNextControlName( "rotationSpeedSlider" );
			GUILayout.Label( "Modifier la vitesse de rotation" );
			float newRotateSpeed = GUILayout.HorizontalSlider( rotateSpeed, rotateSpeedLimits.min, rotateSpeedLimits.max );
			if( newRotateSpeed != rotateSpeed ){
				disableNavigation	= true;
				rotateSpeed			= newRotateSpeed;
			} else if( !disableNavigation ) {
				disableNavigation = false;
			}
		}
	}

	void Update ()
	{
		Vector3 val = new Vector3( Input.GetAxis( "Horizontal" ), Input.GetAxis( "Jump" ), Input.GetAxis( "Vertical" ) );
		TranslateCamera( val );
		// Mouse-look needs the left button down, the pointer below the screen's width and height,
		// and no slider drag; on any other frame both stored positions are cleared.
		if( Input.GetMouseButton( 0 ) && Input.mousePosition.x < Screen.width && Input.mousePosition.y < Screen.height && !disableNavigation )
		{
			previousMousePosition = currentMousePosition;
			currentMousePosition = Input.mousePosition;
			// A zero previous position marks the first frame of a drag, so no rotation happens
			// until a second sample exists and the press point does not cause a jump.
			if( previousMousePosition != Vector3.zero )
			{
				Vector3 delta = currentMousePosition - previousMousePosition;
				// Pixel movement is scaled by speed and frame time: a 30-pixel horizontal drag at
				// rotateSpeed 10 over a 0.02 s frame gives 30 × 10 × 0.02 = 6 about local up.
				delta *= rotateSpeed * Time.deltaTime;
				thisTransform.RotateAroundLocal( Vector3.up, delta.x );
				thisTransform.RotateAroundLocal( Vector3.right, -delta.y );
			}
		}
		else
		{
			previousMousePosition	= Vector3.zero;
			currentMousePosition	= Vector3.zero;
		}
	}

	private void ResetInitialTransform ()
	{
		transform.position	= initPosition;
		transform.rotation	= initRotation;
	}

	private void TranslateCamera ( Vector3 translationVector )
	{
		// An axis value of 1 at translateSpeed 5 over a 0.02 s frame moves 0.1 units.
		translationVector *= translateSpeed * Time.deltaTime;
		if( thisController != null && useCharacterController )
		{
			// The horizontal part is turned into world space so that forward follows the camera's
			// facing, while the Jump part stays on the world vertical.
			Vector3 local = new Vector3( translationVector.x, 0f, translationVector.z );
			Vector3 vertical = new Vector3( 0f, translationVector.y, 0f );
			local = thisTransform.TransformDirection( local );
			thisController.Move( local );
			thisController.Move( vertical );
		}
		else
		{
			// Translate works in local space by default, so on this path the Jump axis moves along
			// the camera's own up axis.
			thisTransform.Translate( translationVector );
		}
	}

	private void MoveForward ()
	{
		TranslateCamera( new Vector3( 0f, 0f, 1f ) );
	}

	private void MoveBackward ()
	{
		TranslateCamera( new Vector3( 0f, 0f, -1f ) );
	}

	private void StrafeLeft ()
	{
		TranslateCamera( new Vector3( -1f, 0f, 0f ) );
	}

	private void StrafeRight ()
	{
		TranslateCamera( new Vector3( 1f, 0f, 0f ) );
	}
}
