/*
 * A roaming enemy. While undetected it wanders between SafePoint objects chosen at random within a
 * distance band, at low speed and acceleration. Once detected it raises both and chases or attacks
 * with the same distance bands as the base class. Losing the target restores the roaming values
 * and sets the roaming point to its own position, so the next idle frame picks a new point.
 */
using UnityEngine;

public class WolfEnemyController : EnemyController
{
    private float moveSpeed;

    private bool rotating;

    private Vector3 tarLoc;

    protected override void Start()
    {
        base.Start();

        // Slow roaming values; RotateAndAttack raises them and losing the target lowers them again.
        agent.speed = 3;
        agent.acceleration = 1;

        moveSpeed = 3.0f;
        // Starting at its own position makes the first Rotate call pick a roaming point at once.
        tarLoc = transform.position;
        rotating = false;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEnemyMotion();
    }

    protected override void Rotate()
    {
        // Switching the agent off and on makes it try to re-place itself on the NavMesh.
        if (!agent.isOnNavMesh)
        {
            agent.enabled = false;
            agent.enabled = true;
        }

        Vector3 diff = tarLoc - transform.position;
        diff.y = 0;

        // Within 3 units of the roaming point it picks a new one and starts the walk animation.
        if (GetDist(diff) <= 3.0f)
        {
            tarLoc = FindNextTarLoc(100f);
            animator.SetBool("walk", true);
        }
        else
        {
            // Moves only while the animator is in a Walk-tagged state; otherwise it holds
            // position.
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Walk"))
            {
                if (agent.isOnNavMesh)
                {
                    agent.SetDestination(tarLoc);
                }
            }
            else
            {
                agent.SetDestination(transform.position);
            }
        }
    }

    protected override void RotateAndAttack()
    {
        animator.SetBool("walk", false);
        // Chase values are set every frame while detected: speed 8, acceleration 10.
        agent.speed = 8;
        agent.acceleration = 10;
        Vector3 diff = target.transform.position - transform.position;

        RotateToTarget(diff);

        Attacking(diff);
    }

    protected override void Attacking(Vector3 diff)
    {
        // Same three bands as the base class, with extra steps on losing the target.
        if (GetDist(diff) <= DistThresholdA)
        {
            animator.SetBool("attack", true);
            agent.SetDestination(transform.position);
        }
        else if (GetDist(diff) > DistThresholdA && GetDist(diff) < DistThresholdL)
        {
            animator.SetBool("attack", false);


            if (!findPath())
            {
                agent.SetDestination(transform.position);
                animator.SetBool("reachable", false);
            }
            else
            {
                animator.SetBool("reachable", true);
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Run"))
            {
                if (agent.isOnNavMesh)
                {
                    agent.SetDestination(new Vector3(target.transform.position.x, target.transform.position.y - 0.5f, target.transform.position.z));
                }
            }

            else
            {
                agent.SetDestination(transform.position);
            }
        }
        else
        {
            animator.SetBool("attack", false);
            animator.SetBool("reachable", false);
            animator.SetBool("detected", false);
            Debug.Log("Target loses");
            detected = false;
            target = null;
            // Restores the slow roaming values set in Start.
            agent.speed = moveSpeed;
            agent.acceleration = 1;
            agent.SetDestination(transform.position);
            // The next Rotate call finds itself within 3 units of this point and picks a fresh
            // one.
            tarLoc = transform.position;
        }
    }

    /// <summary>
    /// Returns the first active SafePoint between 20 and dist units away horizontally that wins a
    /// one-in-four roll. If none wins, it returns the first SafePoint in the array, whatever its
    /// distance or state.
    /// </summary>
    private Vector3 FindNextTarLoc(float dist)
    {

        foreach (GameObject sp in safeLocs)

        {
            if (sp != null && sp.activeInHierarchy)
            {
                if (sp != null)
                {
                    Vector3 diff = transform.position - sp.transform.position;
                    diff.y = 0;

                    if (20.0f <= GetDist(diff) && GetDist(diff) <= dist)
                    {
                        // Range(0, 4) gives 0–3, so each eligible point has a 25% chance, and
                        // points early in the array are favoured.
                        if (UnityEngine.Random.Range(0, 4) == 0)
                        {
                            return sp.transform.position;
                        }
                    }
                }
            }

        }

        // Needs at least one SafePoint in the array.
        return safeLocs[0].transform.position;
    }
}
