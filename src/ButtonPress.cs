/*
 * Each frame casts a ray from PlayerCamera along its forward direction, up to RayCastDistance, and
 * records in CanPressButton whether the first collider hit is tagged "button".
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour
{

    public float RayCastDistance;
    public Camera PlayerCamera;

    bool CanPressButton;

    void Start()
    {

    }


    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(PlayerCamera.transform.position, PlayerCamera.transform.forward, out hit, RayCastDistance))
        {
            if (hit.collider.tag == "button")
            {
                CanPressButton = true;
            }
            else
            {
                CanPressButton = false;
            }
        }
        else if (CanPressButton == true)
        {
            // A miss only needs to clear the flag when an earlier frame left it set.
            CanPressButton = false;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            if (CanPressButton == true)
            {
            }
        }
    }
}
