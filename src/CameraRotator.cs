/*
 * Each late frame, faces the object tagged Enemy and drifts right one unit per second, so it
 * circles that object.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
    
    private void LateUpdate()
    {
        transform.LookAt(GameObject.FindGameObjectWithTag("Enemy").transform.position);
        transform.Translate(Vector3.right * Time.deltaTime);
    }
    
}
