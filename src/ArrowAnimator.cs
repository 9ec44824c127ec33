using UnityEngine;

public class ArrowAnimator : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Spins 45 degrees per second around Y, at the same speed whatever the frame rate.
        transform.Rotate(new Vector3(0, 45, 0) * Time.deltaTime);
    }
}
