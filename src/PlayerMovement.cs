/*
 * Moves a CharacterController each frame along this transform's right and forward axes at speed,
 * which MatchStrike sets to 0 or speedStuck at times. Gravity is applied separately through an
 * accumulated vertical velocity.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public CharacterController controller;

    public float speed = 12f;
    public float speedRevert = 12f;
    public float speedStuck;
    public float gravity = -9.81f;
    public float jumpHeight = 3f;

    public Transform groundCheck;
    public float groundDistance = 0.4f;
    public LayerMask groundMask;

    Vector3 velocity;
    bool isGrounded;
    
    void Update()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

        if(isGrounded && velocity.y < 0)
        {
            // Resetting to a small -2 instead of 0 keeps the controller pressed onto the ground
            // while grounded.
            velocity.y = -2f;
        }

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 move = transform.right *x + transform.forward * z;
        controller.Move(move * speed * Time.deltaTime);

        // Gravity accumulates per frame and is applied in a second Move, separate from input
        // movement.
        velocity.y += gravity * Time.deltaTime;

        controller.Move(velocity * Time.deltaTime);
    }
}
