/*
 * Drives an archer enemy as a state machine that runs each frame from Update through
 * UpdateEnemyMotion. It idles by turning in place, walks slowly to a reported position while
 * alerted, and fights in distance bands once detected. It stops for good when health runs out.
 * SetAlert, SetDest and SetDetected are the entry points other components call; they set the alert
 * and detected flags that UpdateEnemyMotion checks. Shoot spawns an arrow that carries this
 * archer's DamageSystem. GettingAngry passes the current target on to the paired otherPart
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcherEnemyController : EnemyController
{
    /// <summary>
    /// Prefab that Shoot spawns, once per call.
    /// </summary>
    public GameObject arrow;
    /// <summary>
    /// Object that Destroying removes after the sinking animation, which may be a different object
    /// from this one.
    /// </summary>
    public GameObject goblin;
    /// <summary>
    /// While not angry, otherPart and particle are moved onto this enemy's position and rotation
    /// every frame.
    /// </summary>
    public GameObject otherPart;
    public GameObject particle;
    private bool alert;
    /// <summary>
    /// Position the alerted enemy walks to; DominManager sets it through SetDest.
    /// </summary>
    private Vector3 alertDest;
    [SerializeField]
    protected float DistThresholdA2;

    [SerializeField]
    private bool isAngry;
    /// <summary>
    /// Agent speed and acceleration from Start, restored after Alert's slow walk sets both to 1.
    /// </summary>
    private float speed;
    private float acc;

    protected override void Start()
    {
        base.Start();
        alert = false;
        rotateSpeed = 20;
        // Cached before any state change so the slowed values set in Alert can be undone.
        speed = agent.speed;
        acc = agent.acceleration;
    }

    private void Update()
    {
        UpdateEnemyMotion();
    }
    protected override void UpdateEnemyMotion()
    {
        // Killed is set one frame after health reaches zero, so the agent is disabled on the
        // following frame. The early return also stops otherPart and particle from following.
        if (killed)
        {
            agent.enabled = false;
            return;
        }
        else
        {
            if (healthSystem.currentHealth <= 0)
            {
                animator.SetBool("killed", true);
                killed = true;
            }
            else if (!detected && !alert)
            {
                // Neither detected nor alerted: idle turning.
                Rotate();
            }
            else if (!detected)
            {
                // Alerted but not detected: walk to alertDest. Detection takes priority over
                // alert.
                Alert();
            }
            else RotateAndAttack();
        }
        // Once GettingAngry has run, otherPart and particle stop following and move on their own.
        if (!isAngry)
        {
            otherPart.transform.position = this.transform.position;
            otherPart.transform.rotation = this.transform.rotation;
            particle.transform.position = this.transform.position;
            particle.transform.rotation = this.transform.rotation;
        }
    }

    protected override void Rotate()
    {
        // Counts frames since lastUpdate, so the timing depends on frame rate. With lastUpdate at
        // 0, the enemy turns at rotateSpeed degrees per second during frames 240 to 300, and frame
        // 301 starts the cycle again.
        if (Time.frameCount - lastUpdate >= 8 * 30 && Time.frameCount - lastUpdate <= 10 * 30)
        {
            transform.Rotate(new Vector3(0, rotateSpeed, 0) * Time.deltaTime);
        }
        else if (Time.frameCount - lastUpdate > 10 * 30)
        {
            lastUpdate = Time.frameCount;
        }
    }

    protected void Alert()
    {
        // The enemy turns toward the destination every frame, whether it is still walking or has
        // arrived.
        Vector3 diff = alertDest - this.transform.position;
        RotateToTarget(diff);
        // Walks at speed and acceleration 1 until within 0.5 of alertDest, then restores the
        // cached values, stops in place and drops the alert.
        if (GetDist(diff) >= 0.5f)
        {
            agent.speed = 1;
            agent.acceleration = 1;
            agent.SetDestination(alertDest);
        }
        else
        {
            agent.speed = speed;
            agent.acceleration = acc;
            agent.SetDestination(this.transform.position);
            deAlert();
        }
    }
    /// <summary>
    /// Only called while detected, so target must be set here.
    /// </summary>
    protected override void RotateAndAttack()
    { 
        Vector3 diff = target.transform.position - transform.position;
        RotateToTarget(diff);
        Attacking(diff);
    }

    protected override void Attacking(Vector3 diff)
    {
        // Detection may start while the agent is still slowed by Alert, so the normal speed is
        // restored and the walk is cancelled first.
        if (alert)
        {
            agent.speed = speed;
            agent.acceleration = acc;
            agent.SetDestination(this.transform.position);
            deAlert();
        }

        
        // Bands by distance: up to DistThresholdA attacks with "dist" 0, up to DistThresholdA2
        // attacks with "dist" 1, up to DistThresholdL chases, and anything farther loses the
        // target. In both attack bands the agent holds position.
        if (GetDist(diff) <= DistThresholdA)
        {
            animator.SetBool("attack",true);
            animator.SetFloat("dist", 0f);
            agent.SetDestination(this.transform.position);
        } 
        else if (GetDist(diff) > DistThresholdA && GetDist(diff) < DistThresholdA2)
        {
            animator.SetBool("attack", true);
            animator.SetFloat("dist", 1f);
            agent.SetDestination(this.transform.position);
        }
        else if (GetDist(diff) > DistThresholdA2 && GetDist(diff) < DistThresholdL)
        {
            // Chase band: attacking stops, and "reachable" reflects findPath.
            animator.SetBool("attack", false);
            if (!findPath())
            {
                agent.SetDestination(this.transform.position);
                animator.SetBool("reachable", false);
            }
            else
            {
                animator.SetBool("reachable", true);
            }
            // The agent moves only while the animator's layer 0 state has the "Run" tag and the
            // agent is on a NavMesh. Otherwise it holds position so it does not slide during other
            // animations.
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Run"))
            {
                if (agent.isOnNavMesh)
                {
                    // Aims half a unit below the target's position.
                    agent.SetDestination(new Vector3(target.transform.position.x, target.transform.position.y - 0.5f, target.transform.position.z));
                }
            }
            else
            {
                agent.SetDestination(this.transform.position);
            }
        }
        else
        {
            // Out of range: every animator flag is cleared and the target is dropped, so the next
            // frame falls back to idle turning.
            animator.SetFloat("dist", 0f);
            animator.SetBool("attack", false);
            animator.SetBool("reachable", false);
            animator.SetBool("detected", false);
            animator.SetBool("alert", false);
            Debug.Log("Target loses");
            detected = false;
            alert = false;
            target = null;
            agent.SetDestination(this.transform.position);
        }
    }

    protected override IEnumerator Destroying()
    {
        // Freezes all rigidbody motion so physics cannot fight the manual sinking below.
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        var timeToD = 1f;
        while (timeToD > 0)
        {

            // Sinks 5 units per second for about one second, so roughly 5 units in all, before
            // goblin is destroyed.
            transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * 5, transform.position.z);
            timeToD -= Time.deltaTime;
            yield return null;
        }

        Destroy(goblin);
    }
    public void GettingAngry()
    {
        // Runs only once; later calls do nothing.
        if (!isAngry)
        {
            isAngry = true;
            goblin.GetComponent<Animator>().SetBool("angry", true);
            otherPart.GetComponent<Animator>().SetBool("detected", true);
            // Hands the current target to otherPart and marks it detected, so it starts in
            // RotateAndAttack instead of idling.
            otherPart.GetComponent<ArcherEnemyController>().SetTarget(target);
            otherPart.GetComponent<ArcherEnemyController>().detected = true;
        }
    }
    public void SetAlert()
    {
        // Ignored while already alerted, detected or killed, so repeated calls from DominManager
        // do not restart the alert.
        if (!alert && !detected && !killed)
        {
            alert = true;
            animator.SetBool("alert", true);
        }
    }

    public void deAlert()
    {
        // Clears the alert only when not detected.
        if (!detected)
        {
            target = null;
            alert = false;
            animator.SetBool("alert", false);
        }
    }

    public override void SetDetected()
    {
        if (!detected && !killed)
        {
            detected = true;
        }
        // The animator flag is set even when the enemy is killed or already detected.
        animator.SetBool("detected", true);
    }

    public void SetDest(Vector3 pos)
    {
        alertDest = pos;
    }

    public void Shoot()
    {
        // Spawned as a child so it copies this enemy's position and rotation.
        GameObject arrowObject = Instantiate(arrow, transform);
        arrowObject.transform.forward = transform.forward;
        // Unparented at once so the arrow moves on its own and is not carried by the enemy.
        arrowObject.transform.SetParent(null);
        // Runs before the arrow's Start, so Harmful.Start finds a sender already set and keeps it.
        // The archer's own DamageSystem is then skipped as a target.
        arrowObject.GetComponent<ArrowHarmful>().setDamageSystem(gameObject.GetComponent<DamageSystem>());
    }

}
