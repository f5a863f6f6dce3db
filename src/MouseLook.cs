/*
 * Horizontal mouse movement yaws playerBody and vertical movement pitches this object, with pitch
 * accumulated in xRotation and clamped to ±90 degrees.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float mouseSensitivity = 60f;
    public float mouseSensitivtyRevert;
    
    public Transform playerBody;

    float xRotation = 0f;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

  
    void Update()
    {
        // Scaling by mouseSensitivity lets MatchStrike freeze the view by setting it to 0.
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        // Subtracting makes moving the mouse up tilt the view up.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * mouseX);
    }
}
