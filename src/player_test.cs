/*
 * Test mover: OnMove stores the move input, and FixedUpdate pushes the Rigidbody with it and keeps
 * the first found camera above the player.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class player_test : MonoBehaviour
{
    Vector2 force;
    Rigidbody rb;

    Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        cam = FindObjectOfType<Camera>();
    }

    void FixedUpdate()
    {
        // Input y drives world z: full forward input (0, 1) adds force (0, 0, 10) each physics
        // step.
        rb.AddForce(new Vector3(force.x, 0, force.y) * 10);
        cam.transform.position = new Vector3(transform.position.x, cam.transform.position.y, transform.position.z);
    }

    void OnMove(InputValue value)
    {
        force = value.Get<Vector2>();
    }
}
