/*
 * A patrolling enemy. While undetected it walks between stand points collected by GetLocs, moving
 * on to the next through ChangePoint. Once detected it steers toward the target every frame and
 * attacks when in range. Unlike the base class, it does not drop the target by distance;
 * LoseTarget, called by EnterTrigger, sends it back to its current patrol point. GetLocs must run
 * before any patrol call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class OrcEnemyController : EnemyController
{
    /// <summary>
    /// curLoc indexes locs, and maxLoc counts the points GetLocs has added.
    /// </summary>
    private int curLoc;
    private int maxLoc;

    public List<Vector3> locs = new List<Vector3>();

    protected override void Start()
    {
        base.Start();

        curLoc = 0;

    }

    void Update()
    {
        UpdateEnemyMotion();
    }

    protected override void Rotate()
    {
        // Idling only sets the forward animator flag and does not move the agent here.
        animator.SetBool("forward", true);
    }

    protected override void RotateAndAttack()
    {
        // Set every frame, before the chase logic below may replace it.
        agent.SetDestination(target.transform.position);
        animator.SetBool("forward", false);
        Vector3 diff = target.transform.position - transform.position;

        RotateToTarget(diff);

        Attacking(diff);
    }

    protected override void Attacking(Vector3 diff)
    {
        // Only two bands: within A it attacks, and anywhere farther it chases.
        if (GetDist(diff) <= DistThresholdA)
        {
            animator.SetBool("attack", true);
            agent.SetDestination(transform.position);
        }
        else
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
    }

    public void LoseTarget()
    {
        animator.SetBool("detected", false);
        animator.SetBool("attack", false);
        animator.SetBool("reachable", false);
        detected = false;
        target = null;
        // Needs a non-empty locs list.
        agent.SetDestination(locs[curLoc]);
    }

    #region Movement

    public void Walk()
    {
        agent.speed = 4;
        agent.SetDestination(locs[curLoc]);
    }

    public void ChangePoint()
    {
        // Wraps around: with 3 points the index runs 0, 1, 2, 0. With maxLoc at zero the modulo
        // throws, so at least one point is required.
        curLoc = (curLoc + 1) % maxLoc;

        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Walk"))
        {
            // Redirects only in a Walk-tagged state; otherwise the new index waits until the next
            // Walk or LoseTarget call.
            agent.SetDestination(locs[curLoc]);
        }
    }
    public void GetLocs(Transform[] trans) //Standpoint locs
    {
        foreach (Transform t in trans)
        {
            // Collects StandPoint positions in hierarchy order; a second call appends them again.
            if (t.CompareTag("StandPoint"))
            {
                locs.Add(t.position);
                maxLoc++;
            }
        }
    }

    #endregion

}
