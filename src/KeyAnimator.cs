/*
 * Spins this object about its local x axis at 45 degrees per second.
 */
using UnityEngine;

public class KeyAnimator : MonoBehaviour
{
    void Update()
    {
        
        transform.Rotate(new Vector3(45, 0, 0) * Time.deltaTime);
    }
}
