/*
 * Camera navigation driven by mouse and touch. Each Update picks one action from the input. Two
 * moving touches go to Process2Input, which uses the dot product of the fingers' directions to
 * choose look, zoom, or orbit around a floor point. One touch or the left button drags the camera
 * across a horizontal plane. The right button looks around. With no input, the wheel zooms and
 * inertia from dragVelocity and rotationAngleVelocity decays frame by frame. Movement goes through
 * the CharacterController when one is found, otherwise straight to the transform. previousTouches
 * keeps the last frame's touches so deltas can be matched by fingerId.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Telletia/Navigation/Flight Nav")]
[RequireComponent(typeof(Camera))]
public class FlightNav : MonoBehaviour
{
    /// <summary>
    /// Looked up in Start. When it is missing, useCharacterController is cleared, so later checks
    /// fall back to moving the transform.
    /// </summary>
    CharacterController controller;

    public bool useCharacterController = true;

    public bool allow2FingerLookAt = true;
    public bool invert2FingerLookAtX = true;
    public bool invert2FingerLookAtY = false;

    public Texture2D twoFinderTexture;
    public Vector2 textureSize = new Vector2(200.0f, 200.0f);
    /// <summary>
    /// Cleared at the start of each Update and set by the look actions. OnGUI also requires exactly
    /// two touches before drawing.
    /// </summary>
    bool displayHelper = false;

    public LayerMask floorMask;

    /// <summary>
    /// The first frame of a drag fixes dragPlane. The flag is cleared when the touch ends or the
    /// mouse button is released.
    /// </summary>
    bool isDragging = false;

    Plane dragPlane;

    /// <summary>
    /// Signed pitch limits in degrees. Positive x rotation tilts the view downward, so 5 to 85
    /// keeps the camera looking down.
    /// </summary>
    public Limit upDownAngleLimit = new Limit(5.0f, 85.0f);

    public Vector2 rotateViewSpeed = new Vector2(.2f, .2f);
    Vector2 rotationAngle = new Vector2();
    public float rotatationSpeed = 3f;


    public Vector2 translationSensitivity = new Vector2(1.5f, 1.5f);
    /// <summary>
    /// World units per second, set by ProcessDrag and decayed by ApplyDragVelocity.
    /// </summary>
    Vector3 dragVelocity = new Vector3(0, 0, 0);
    public float minDragVelocity = .1f;
    public float maxDragSpeed = 10f;
    /// <summary>
    /// This is a multiplier applied once per frame. A velocity of 10 becomes 8, then 6.4, and so
    /// on, until it drops below minDragVelocity.
    /// </summary>
    public float dragVelocityCoeff = .8f;

    public float wheelSensitivity = 10f;
    public float zoomSpeed = 10f;
    /// <summary>
    /// This is the floor distance at which zoom speed is not scaled. At twice this distance the
    /// zoom moves twice as fast.
    /// </summary>
    public float zoomHeightRef = 10;
    public float maxZoomSpeed = 40f;

    /// <summary>
    /// Degrees per second, set in ApplyRotation and decayed in ApplyRotationVelocity.
    /// </summary>
    Vector2 rotationAngleVelocity = new Vector2(0, 0);
    public float minRotationVelocity = 0.1f;
    public float rotationVelocityCoeff = .8f;


    Vector3 initPosition = Vector3.zero;
    Quaternion initRotation = Quaternion.identity;


    List<Touch> previousTouches = new List<Touch>();

    void Awake()
    {
        initPosition = transform.position;
        initRotation = transform.rotation;
    }

    // Use this for initialization
    void Start()
    {
        if (useCharacterController)
        {
            controller = GetComponent<CharacterController>();
            if (controller == null)
            {
                useCharacterController = false;
            }
        }
    }

    void Update()
    {
        displayHelper = false;

        if (Input.touchCount == 2)
        {
            // Both fingers must be in the Moved phase. If one is stationary, nothing moves this
            // frame apart from the touch history update.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    Process2Input();
                }
            }
        }
        else if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                isDragging = false;
            }
            else
            {
                // Every phase other than Ended drags, including Began. A new finger has no
                // previous entry, so its first delta is zero.
                ProcessDrag();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            ProcessDrag();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }
        else if (allow2FingerLookAt && Input.GetMouseButton(1))
        {
            rotationAngle = new Vector2(Input.GetAxis("Mouse X") * rotateViewSpeed.x, Input.GetAxis("Mouse Y") * rotateViewSpeed.y);
            ApplyRotation();
            displayHelper = true;
        }
        else
        {
            // Inertia is only applied when no branch above handled input, so any touch or mouse
            // button stops the drift for that frame.
            ProcessMouseWheel();

            ApplyDragVelocity();
            ApplyRotationVelocity();
        }

        // Runs last on every frame, so the next frame's deltas are measured from this frame's
        // touch positions.
        UpdatePreviousTouch();
    }

    void ApplyDragVelocity()
    {
        // Below the threshold the velocity stops decaying and is simply ignored until a later drag
        // or look overwrites it.
        if (dragVelocity.magnitude > minDragVelocity)
        {
            if (useCharacterController && controller != null)
            {
                controller.Move(dragVelocity * Time.deltaTime);
            }
            else
            {
                transform.position += dragVelocity * Time.deltaTime;
            }
            dragVelocity *= dragVelocityCoeff;
        }
    }

    void ApplyRotationVelocity()
    {
        if (Mathf.Abs(rotationAngleVelocity.x) > minRotationVelocity)
        {
            float rotX = rotationAngleVelocity.x * Time.deltaTime;
            // Yaw uses the world up axis so the camera's own pitch does not tilt the turn.
            transform.Rotate(Vector3.up, (invert2FingerLookAtX) ? -rotX : rotX, Space.World);
            rotationAngleVelocity.x *= rotationVelocityCoeff;
        }


        if (Mathf.Abs(rotationAngleVelocity.y) > minRotationVelocity)
        {
            float rotY = rotationAngleVelocity.y * Time.deltaTime;
            // eulerAngles.x is made signed; for example, 350 becomes -10. The rotation applied is
            // the clamped target minus the current pitch, so the result lands inside
            // upDownAngleLimit.
            float pitch = Mathf.Repeat(transform.eulerAngles.x + 180f, 360f) - 180f;
            transform.Rotate(Vector3.right, ClampAngle(pitch + ((invert2FingerLookAtY) ? -rotY : rotY), upDownAngleLimit.min, upDownAngleLimit.max) - pitch);
            rotationAngleVelocity.y *= rotationVelocityCoeff;
        }

        // Mixing a local pitch with a world yaw can leave roll behind, so z is zeroed.
        Vector3 euler = transform.rotation.eulerAngles;
        euler.z = 0;
        transform.eulerAngles = euler;
    }

    public float inchToPixel(float v)
    {
        // For example, 2 inches at 160 dpi gives 320 pixels.
        return Screen.dpi * v;
    }

    void Process2Input()
    {
        Touch FirstTouch = Input.touches[0];
        Touch SecondTouch = Input.touches[1];

        Vector2 dirTouch1 = EstimatedTouchDeltaPosition(FirstTouch).normalized;
        Vector2 dirTouch2 = EstimatedTouchDeltaPosition(SecondTouch).normalized;

        // Both deltas are unit vectors, so the dot is the cosine of the angle between the two
        // moves. (0,1) and (0,1) give 1, which means look. (0,1) and (0,-1) give -1, which means
        // zoom. A zero delta gives 0, which falls through to rotate.
        float dotDirection = Vector2.Dot(dirTouch1, dirTouch2);

        //Both finger moving in same direction; look around
        if (dotDirection > .8)
        {
            TouchLookAt();

            displayHelper = true;
        }
        //Both finger moving in opposite direction; zoom
        else if (dotDirection < -.7f)
        {
            TouchZoom();
        }
        //Moving is any other direction, rotation
        else
        {
            TouchRotate();
        }

    }

    void TouchZoom()
    {
        Vector2 middlePointScreen = Input.GetTouch(0).position + Input.GetTouch(1).position;
        middlePointScreen *= .5f;

        Vector2 fingerDiff = Input.GetTouch(0).position - Input.GetTouch(1).position;
        fingerDiff.Normalize();

        Touch FirstTouch = Input.touches[0];
        Touch SecondTouch = Input.touches[1];

        Vector2 dirTouch1 = EstimatedTouchDeltaPosition(FirstTouch);
        Vector2 dirTouch2 = EstimatedTouchDeltaPosition(SecondTouch);

        // Each finger's delta is projected onto the axis between the fingers, and the two
        // projections are subtracted. For example, with fingers at (300,200) and (100,200) the
        // axis is (1,0). Moves of (+10,0) and (-10,0) give 10 - (-10) = 20. Spreading the fingers
        // is therefore positive and moves the camera forward along the ray.
        float dotDirection = Vector2.Dot(dirTouch1, fingerDiff);
        dotDirection -= Vector2.Dot(dirTouch2, fingerDiff);

        Ray cameraRay = camera.ScreenPointToRay(middlePointScreen);

        RaycastHit hit;
        if (Physics.Raycast(cameraRay, out hit, float.PositiveInfinity, floorMask))
        {
            float dist = Vector3.Distance(transform.position, hit.point);

            // Speed scales with the distance to the floor hit. For example, a dot of 20 with
            // zoomSpeed 10, a distance of 20, a deltaTime of 0.02 and zoomHeightRef 10 gives 8,
            // which is below the clamp of 40.
            float moveSpeed = dotDirection * zoomSpeed * (dist) * Time.deltaTime / zoomHeightRef;
            moveSpeed = Mathf.Clamp(moveSpeed, -maxZoomSpeed, maxZoomSpeed);

            if (useCharacterController && controller != null)
            {
                controller.Move(cameraRay.direction * moveSpeed);
            }
            else
            {
                transform.position += cameraRay.direction * moveSpeed;
            }

            // This is the finger axis after adding the frame's deltas. The angle between it and
            // fingerDiff is the twist of the pinch.
            Vector2 fingerDiffCurrent = Input.GetTouch(0).position + dirTouch1 - (Input.GetTouch(1).position + dirTouch2);
            fingerDiffCurrent.Normalize();

            float angle = Vector2.Angle(fingerDiff, fingerDiffCurrent);
            // Both vectors have z of 0, so the cross product's z is a.x*b.y - a.y*b.x. It is
            // positive for a counterclockwise twist on screen, which keeps the angle positive.
            angle = Vector3.Cross(fingerDiff, fingerDiffCurrent).z > 0 ? angle : -1.0f * angle;
            if (useCharacterController && controller != null)
            {

                Vector3 originalPos = transform.position;

                // The camera's offset from the floor point is rotated about the world up axis,
                // which orbits the camera around that point.
                Vector3 newPos = Quaternion.AngleAxis(angle * rotatationSpeed, Vector3.up) * (originalPos - hit.point) + hit.point;

                CollisionFlags flags = controller.Move(newPos - originalPos);

                // On a side collision the position is restored and the yaw is skipped, so the
                // orbit is applied either fully or not at all.
                if ((flags & CollisionFlags.Sides) != 0)
                {
                    transform.position = originalPos;
                }
                else
                {
                    transform.Rotate(Vector3.up, angle * rotatationSpeed, Space.World);
                }
            }
            else
            {
                transform.RotateAround(hit.point, Vector3.up, angle * rotatationSpeed);
            }
        }
        else
        {
            // When the midpoint ray misses the floor, the camera moves straight forward with no
            // distance scaling and no clamp.
            float moveSpeed = dotDirection * zoomSpeed * Time.deltaTime;
            if (useCharacterController && controller != null)
            {
                Vector3 movement = transform.TransformDirection(0, 0, moveSpeed);
                controller.Move(movement);
            }
            else
            {
                transform.Translate(0, 0, moveSpeed);
            }
        }
    }

    /// <summary>
    /// This is the same orbit used at the end of TouchZoom, with no zoom. Nothing happens if the
    /// midpoint ray misses the floor.
    /// </summary>
    void TouchRotate()
    {
        Vector2 middlePointScreen = Input.GetTouch(0).position + Input.GetTouch(1).position;
        middlePointScreen *= .5f;

        Ray cameraRay = camera.ScreenPointToRay(middlePointScreen);

        RaycastHit hit;
        if (Physics.Raycast(cameraRay, out hit, float.PositiveInfinity, floorMask))
        {
            Vector2 fingerDiff = Input.GetTouch(0).position - Input.GetTouch(1).position;
            fingerDiff.Normalize();

            Touch FirstTouch = Input.touches[0];
            Touch SecondTouch = Input.touches[1];

            Vector2 dirTouch1 = EstimatedTouchDeltaPosition(FirstTouch);
            Vector2 dirTouch2 = EstimatedTouchDeltaPosition(SecondTouch);

            Vector2 fingerDiffCurrent = Input.GetTouch(0).position + dirTouch1 - (Input.GetTouch(1).position + dirTouch2);
            fingerDiffCurrent.Normalize();

            float angle = Vector2.Angle(fingerDiff, fingerDiffCurrent);
            angle = Vector3.Cross(fingerDiff, fingerDiffCurrent).z > 0 ? angle : -1.0f * angle;

            if (useCharacterController && controller != null)
            {

                Vector3 originalPos = transform.position;

                Vector3 newPos = Quaternion.AngleAxis(angle * rotatationSpeed, Vector3.up) * (originalPos - hit.point) + hit.point;

                CollisionFlags flags = controller.Move(newPos - originalPos);

                if ((flags & CollisionFlags.Sides) != 0)
                {
                    transform.position = originalPos;
                }
                else
                {
                    transform.Rotate(Vector3.up, angle * rotatationSpeed, Space.World);
                }
            }
            else
            {
                transform.RotateAround(hit.point, Vector3.up, angle * rotatationSpeed);
            }
        }
    }

    void ProcessMouseWheel()
    {
        float wheelInput = Input.GetAxis("Mouse ScrollWheel") * wheelSensitivity;

        // The ray runs along the camera's forward axis from its position, not through the cursor.
        Ray mouseRay = new Ray(transform.position, transform.forward);

        float moveSpeed = 0f;

        RaycastHit cameraHit;

        if (Physics.Raycast(mouseRay, out cameraHit, float.PositiveInfinity, floorMask))
        {
            float dist = Vector3.Distance(transform.position, cameraHit.point);
            // For example, a wheel input of 0.1 times wheelSensitivity 10 gives 1. With zoomSpeed
            // 10, a distance of 50, a deltaTime of 0.02 and zoomHeightRef 10, the step is 1.
            moveSpeed = wheelInput * zoomSpeed * dist * Time.deltaTime / zoomHeightRef;
        }
        else
        {
            moveSpeed = wheelInput * zoomSpeed * Time.deltaTime;
        }

        // The clamp applies to both branches, unlike the no-hit case in TouchZoom.
        moveSpeed = Mathf.Clamp(moveSpeed, -maxZoomSpeed, maxZoomSpeed);


        if (useCharacterController && controller != null)
        {
            Vector3 movement = transform.TransformDirection(0, 0, moveSpeed);
            controller.Move(movement);
        }
        else
        {
            transform.Translate(0, 0, moveSpeed);
        }
    }

    void ProcessDrag()
    {
        Vector2 movement;
        Vector2 mousePosition;
        // Mouse movement comes from the Mouse X and Mouse Y axes, while touch movement is a pixel
        // delta from the touch history.
        if (Input.touchCount == 0)
        {
            movement = new Vector2(Input.GetAxis("Mouse X") * translationSensitivity.x, Input.GetAxis("Mouse Y") * translationSensitivity.y);
            mousePosition = Input.mousePosition;
        }
        else
        {
            Touch touch1 = Input.touches[0];

            Vector2 touch1DeltaPos = EstimatedTouchDeltaPosition(touch1);
            movement = touch1DeltaPos;
            movement.x *= translationSensitivity.x;
            movement.y *= translationSensitivity.y;

            mousePosition = Input.GetTouch(0).position;
        }

        if (!isDragging)
        {
            // The drag plane is horizontal, set at the floor hit height, or at y = 0 when the ray
            // misses. It stays fixed until isDragging is cleared.
            Ray cameraRay = camera.ScreenPointToRay(mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(cameraRay, out hit, float.PositiveInfinity, floorMask))
            {
                dragPlane = new Plane(Vector3.up, hit.point);
            }
            else
            {
                dragPlane = new Plane(Vector3.up, Vector3.zero);
            }
            isDragging = true;
        }

        // Both rays start at the camera, so the difference of their plane distances times
        // directions equals the difference of the two plane hit points. Moving by that difference
        // keeps the grabbed ground point under the pointer. A pointer moving right therefore
        // shifts the camera the other way in world space.
        Ray projectedMouseRay = camera.ScreenPointToRay(mousePosition - movement);
        Ray realMouseRay = camera.ScreenPointToRay(mousePosition);

        float projectedMouseRayDist = 0f;
        float realMouseRayDist = 0f;

        // If either ray is parallel to the plane or points away from it, this frame produces no
        // move and dragVelocity keeps its old value.
        if (dragPlane.Raycast(projectedMouseRay, out projectedMouseRayDist) && dragPlane.Raycast(realMouseRay, out realMouseRayDist))
        {
            Vector3 move = (projectedMouseRay.direction * projectedMouseRayDist - realMouseRay.direction * realMouseRayDist);
            // Removing the vertical component keeps dragging from changing the camera's height.
            move.y = 0;

            if (move.magnitude > maxDragSpeed * Time.deltaTime)
            {
                // For example, with maxDragSpeed 10 at a deltaTime of 0.02, the move is capped at
                // 0.2 units.
                move = Vector3.ClampMagnitude(move, maxDragSpeed * Time.deltaTime);
            }

            if (useCharacterController && controller != null)
            {
                controller.Move(move);
            }
            else
            {
                transform.position += move;
            }

            // Stored as a per-second velocity so that ApplyDragVelocity can continue the motion
            // after release.
            dragVelocity = move / Time.deltaTime;
        }
    }

    void TouchLookAt()
    {
        Touch FirstTouch = Input.touches[0];
        Touch SecondTouch = Input.touches[1];

        Vector2 dirTouch1 = EstimatedTouchDeltaPosition(FirstTouch);
        Vector2 dirTouch2 = EstimatedTouchDeltaPosition(SecondTouch);

        Vector2 averageDelta = dirTouch1 + dirTouch2;
        // The mean of the two finger deltas drives the look, in pixels scaled by rotateViewSpeed.
        averageDelta *= .5f;

        rotationAngle = new Vector2(averageDelta.x * rotateViewSpeed.x, averageDelta.y * rotateViewSpeed.y);
        ApplyRotation();
    }

    void ApplyRotation()
    {
        // Keeps the per-frame angle as degrees per second so ApplyRotationVelocity can carry the
        // look on as inertia.
        rotationAngleVelocity = rotationAngle / Time.deltaTime;

        float pitch = Mathf.Repeat(transform.eulerAngles.x + 180f, 360f) - 180f;
        // Pitch is applied around the local x axis with the same signed clamp used in
        // ApplyRotationVelocity, then yaw around the world up axis.
        transform.Rotate(Vector3.right, ClampAngle(pitch + ((invert2FingerLookAtY) ? -rotationAngle.y : rotationAngle.y), upDownAngleLimit.min, upDownAngleLimit.max) - pitch, Space.Self);
        transform.Rotate(Vector3.up, (invert2FingerLookAtX) ? -rotationAngle.x : rotationAngle.x, Space.World);

        Vector3 euler = transform.rotation.eulerAngles;
        euler.z = 0;
        transform.eulerAngles = euler;
    }


    void OnGUI()
    {
        if (displayHelper && twoFinderTexture != null && Input.touchCount == 2)
        {
            Vector2 middlePointScreen = Input.GetTouch(0).position + Input.GetTouch(1).position;
            middlePointScreen *= .5f;

            float texSize = 200;
            // GUI coordinates have y going down while touch positions have y going up, so the
            // midpoint's y is flipped. The texture is drawn at a fixed 200 pixels.
            GUI.DrawTexture(new Rect(0, 0, texSize, texSize) { center = new Vector2(middlePointScreen.x, Screen.height - middlePointScreen.y) },
                twoFinderTexture);
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Only one 360-degree step is removed before clamping. For example, 370 becomes 10.
        if (angle < -360F)
        {
            angle += 360F;
        }

        if (angle > 360F)
        {
            angle -= 360F;
        }

        return Mathf.Clamp(angle, min, max);
    }

    void ResetInitialTransform()
    {
        // Returns to the pose captured in Awake.
        transform.position = initPosition;
        transform.rotation = initRotation;
    }

    void LogTouch(Touch touchInput, string TouchName)
    {
        Debug.Log("***********************");
        Debug.Log("Debug Touch : " + TouchName);
        Debug.Log("Position      : " + touchInput.position.ToString("G5"));
        Debug.Log("DeltaPosition : " + touchInput.deltaPosition.ToString("G5"));
        Debug.Log("DetaTime      : " + touchInput.deltaTime.ToString("G5"));
        // Scales the reported delta by the ratio of frame time to touch time.
        Debug.Log("EstimatePos   : " + (touchInput.deltaPosition * Time.deltaTime / touchInput.deltaTime).ToString("G5"));
        Debug.Log("TapCount      : " + touchInput.tapCount);
        Debug.Log("FingerId      : " + touchInput.fingerId);
        Debug.Log("TouchPhase    : " + touchInput.phase.ToString());
        Debug.Log("***********************");
    }

    Vector2 EstimatedTouchDeltaPosition(Touch touchInput)
    {
        // Looks up the same fingerId in the previous frame. A finger not found there gives a zero
        // delta.
        int foundIndex = previousTouches.FindIndex(obj => { return obj.fingerId == touchInput.fingerId; });
        if (foundIndex != -1)
        {
            return touchInput.position - previousTouches[foundIndex].position;
        }
        return Vector2.zero;
    }

    void UpdatePreviousTouch()
    {
        if (Input.touchCount > 0)
        {
            // A copy of this frame's touches, used as the reference for the next frame.
            previousTouches = new List<Touch>(Input.touches);
        }
        else
        {
            previousTouches.Clear();
        }
    }
}
