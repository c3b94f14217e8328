/*
 * Walks a CharacterController with the Horizontal and Vertical axes, jumps on the Jump button and
 * applies gravity, all in FixedUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController)), AddComponentMenu("Telletia/Navigation/FPS Walker")]
public class FpsWalker : MonoBehaviour
{
    public float speed = 6f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;

    private bool grounded;
    private Vector3 moveDirection = Vector3.zero;

    private void FixedUpdate()
    {
        // Steering and jumping are read only while grounded, so in the air the last horizontal
        // velocity is kept and only gravity changes it.
        if (this.grounded)
        {
            this.moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
            this.moveDirection = base.transform.TransformDirection(this.moveDirection);
            this.moveDirection *= this.speed;
            if (Input.GetButton("Jump"))
            {
                this.moveDirection.y = this.jumpSpeed;
            }
        }
        this.moveDirection.y -= this.gravity * Time.deltaTime;
        CharacterController controller = base.GetComponent<CharacterController>();
        CollisionFlags flags = controller.Move(this.moveDirection * Time.deltaTime);
        // Grounded comes from this Move's collision flags, so the first step after the component
        // starts only applies gravity.
        this.grounded = (flags & CollisionFlags.CollidedBelow) != 0;
    }
}
