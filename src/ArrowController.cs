using UnityEngine;

public class ArrowController : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;

    /// <summary>
    /// Counted in frames; the arrow lives 1200 frames.
    /// </summary>
    private float duration = 1200; 

    private float startTime;

    private Rigidbody rb;

    private GameObject arrow;

    private float speedMult;

    void Start()
    {
        arrow = gameObject.transform.GetChild(0).gameObject;
        rb = gameObject.GetComponent<Rigidbody>();
        // A small upward force partly offsets gravity at launch.
        rb.AddForce(-0.015f * Physics.gravity);
        rb.AddForce(this.transform.forward * 5);
        this.transform.Rotate(new Vector3(-5, 0, 0));
        startTime = Time.frameCount;
    }

    void FixedUpdate()
    {
        // Time is measured in rendered frames while this runs in FixedUpdate, so flight length
        // depends on frame rate.
        if (Time.frameCount - startTime <= duration)
        {
            arrow.transform.Rotate(new Vector3(15, 0, 0));
            // In the second half of its life the arrow pitches down faster and gains extra
            // gravity, so it drops more steeply.
            if(Time.frameCount - startTime >= duration / 2f)
            {
                transform.Rotate(new Vector3(0.1f, 0, 0));
                rb.AddForce(0.001f * Physics.gravity);
            }
            else
            {
                transform.Rotate(new Vector3(0.035f, 0, 0));
            }

        }
        else
        {
            Destroy(gameObject);
        }
    }

    
}
