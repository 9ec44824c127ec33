/*
 * Flies an arrow along a curve without frame-rate dependence: one launch impulse, then small
 * per-physics-step pitch changes. The arrow destroys itself after a fixed number of steps.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;

    /// <summary>
    /// Counted in physics steps; the arrow lives 1200 steps.
    /// </summary>
    private float duration = 1200; 

    private float steps;

    private Rigidbody rb;

    private GameObject arrow;

    private float speedMult;

    void Start()
    {
        // Child 0 is the visible model, spun 15 degrees per step around local x.
        arrow = gameObject.transform.GetChild(0).gameObject;
        rb = gameObject.GetComponent<Rigidbody>();
        // A small force against gravity plus a forward push of 5 gives the launch, and the arrow
        // pitches 5 degrees about local x.
        rb.AddForce(-0.015f * Physics.gravity);
        rb.AddForce(this.transform.forward * 5);
        this.transform.Rotate(new Vector3(-5, 0, 0));
        steps = 0;
    }

    void FixedUpdate()
    {
        // Counts the physics steps, so flight length doesn't depend on frame rate.
        steps++;
        if (steps <= duration)
        {
            arrow.transform.Rotate(new Vector3(15, 0, 0));
            // From step 600 of 1200 on, the arrow pitches 0.1 degree per step instead of 0.035 and
            // gets an extra push along gravity.
            if(steps >= duration / 2f)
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
            // Reached at step 1201.
            Destroy(gameObject);
        }
    }

    
}
