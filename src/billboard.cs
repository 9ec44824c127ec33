/*
 * Turns this object every frame to face the same way as the main camera, so it is seen face-on.
 */
using UnityEngine;

public class billboard : MonoBehaviour
{
    private GameObject cam;

    private void Start()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    private void LateUpdate()
    {
        // Aims along the camera's forward direction rather than at the camera's position;
        // LateUpdate runs after all Update calls in the frame.
        transform.LookAt(transform.position + cam.transform.forward);
    }
}
