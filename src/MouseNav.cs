using UnityEngine;


/* 
 * Set this script onto your Main Camera
 * Uses Input.Touches or Input.mousePosition to rotate and translate the camera
 * 
 * Goes (roughly) to where you've moved your finger/mouse
 * i.e. the further you move your finger, the faster it goes
 */

[RequireComponent(typeof(Camera))]

public class MouseNav : MonoBehaviour
{

    // ----------------------------- Member Variables -----------------------------
    private CharacterController controller;
    private Vector2 startPoint;

    public float moveSpeed = 1f;
    public float rotationSpeed = 1f;
    public bool useNormalisedScreenInput = true;
    public bool useCharacterController = true;
    public bool useGravity = true;
    public float fallSpeed = 1f;

    private Vector3 initPosition = Vector3.zero;
    private Quaternion initRotation = Quaternion.identity;


    // ----------------------------- MonoBehviour Functions -----------------------------
    void Awake()
    {
        // Captured in Awake so the reset pose is the scene's pose before any Update.
        initPosition = transform.position;
        initRotation = transform.rotation;
    }

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        Vector2 frameDistance = new Vector2(0, 0);

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                startPoint = Input.GetTouch(0).position;
            }
            else
            {
                // (currentPoint - startPoint) distance to travel
                frameDistance = Input.GetTouch(0).position - startPoint;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            startPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        else if (Input.GetMouseButton(0))
        {
            // as above
            frameDistance = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - startPoint;
        }


        if (useNormalisedScreenInput)
        {
            // take distance in pixels and move to normalised value between 0.0f and 1.0f
            Vector2 Norm = new Vector2(frameDistance.x / Screen.width, frameDistance.y / Screen.height);
            // Clamped to -1..1. Without normalising, raw pixels feed moveSpeed and rotationSpeed.
            frameDistance = new Vector2(Mathf.Clamp(Norm.x, -1.0f, 1.0f), Mathf.Clamp(Norm.y, -1.0f, 1.0f));
        }

        if (useCharacterController && controller != null)
        {
            // Vertical drag moves forward and horizontal drag turns about Y.
            Vector3 direction = transform.TransformDirection(Vector3.forward * frameDistance.y * moveSpeed * Time.deltaTime);

			if (useGravity) {
				// A constant downward step is added each frame, and Move resolves collisions. The
				// Translate branch has neither.
				direction -= transform.TransformDirection( Vector3.up * fallSpeed * Time.deltaTime );
			}

			controller.Move(direction);
			transform.Rotate(Vector3.up, frameDistance.x * rotationSpeed * Time.deltaTime);
		} else
		{
			transform.Translate(Vector3.forward * frameDistance.y * moveSpeed * Time.deltaTime);
			transform.Rotate(Vector3.up, frameDistance.x * rotationSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Resets the position and rotation to the initial values when this component was first loaded.
	/// </summary>
	private void ResetInitialTransform() {
		transform.position = initPosition;
		transform.rotation = initRotation;
    }
}
