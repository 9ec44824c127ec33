/*
 * Drives a NavMesh enemy frame by frame through UpdateEnemyMotion, which each controller subclass
 * calls from its Update. A killed enemy switches its agent off, an enemy at zero health becomes
 * killed, an undetected one idles through Rotate, and a detected one turns toward its target and
 * then chases or attacks it. Detection and the target are set from outside through SetDetected,
 * SetTarget and GetHit, and the chase drops them again once the target is out of range. Start
 * caches the agent, animator, health system and EnemyManager and spawns the health bar, so it must
 * run before any motion update. Destroy sinks the body and lowers the manager's enemy count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    protected EnemyManager enemies;
    public GameObject healthPrefab;
    protected HealthSystem healthSystem;
    protected Animator animator;
    protected float rotateSpeed;
    protected bool detected;
    protected bool killed;
    /// <summary>
    /// Frame number at which the current idle turning cycle in Rotate began.
    /// </summary>
    protected int lastUpdate;

    protected GameObject target;
    protected GameObject[] safeLocs;

    /// <summary>
    /// DistThresholdA is the horizontal distance at or under which the enemy attacks;
    /// DistThresholdL is the distance at or beyond which the base Attacking gives up the target.
    /// </summary>
    [SerializeField]
    protected float DistThresholdA;
    [SerializeField]
    protected float DistThresholdL;

    protected UnityEngine.AI.NavMeshAgent agent;


    protected virtual void Start()
    {
        rotateSpeed = 90;

        detected = false;
        killed = false;

        safeLocs = GameObject.FindGameObjectsWithTag("SafePoint");

        agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();

        animator = GetComponent<Animator>();
        // Requires a scene object named EnemyManager that carries that component.
        enemies = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();

        healthSystem = transform.GetComponent<HealthSystem>();

        // The bar is spawned 3 units above the enemy and parented to it, so it follows the enemy
        // around.
        healthSystem.healthBar = Instantiate(healthPrefab, transform.position + new Vector3(0.0f, 3.0f, 0.0f), Quaternion.identity, transform).GetComponentInChildren<HealthBar>();
        // Dividing by the lossy scale cancels the parent's scale. With a parent scale of 2, a
        // local scale of 0.5 keeps the bar at world size 1.
        healthSystem.healthBar.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);
    }

    protected virtual void UpdateEnemyMotion()
    {
        // Once the enemy is killed, its agent is switched off and no other motion logic runs.
        if (killed)
        {
            agent.enabled = false;
            return;
        }

        // On the first frame at zero health only the death flags are set; the agent is disabled on
        // the following frame.
        if (healthSystem.currentHealth <= 0)
        {
            animator.SetBool("killed", true);
            killed = true;
            return;
        }

        if (!detected)
        {
            Rotate();
        }

        else
        {
            RotateAndAttack();
        }
    }

    protected virtual void Rotate()
    {
        // Idle cycle counted in frames. At offsets 240 to 360 the enemy turns at rotateSpeed
        // degrees per second, and past 360 the cycle restarts. For example, with lastUpdate 0 it
        // stands still in frames 0–239, turns in frames 240–360, and frame 361 sets lastUpdate to
        // 361.
        if (Time.frameCount - lastUpdate >= 240 && Time.frameCount - lastUpdate <= 360)
        {
            transform.Rotate(new Vector3(0, rotateSpeed, 0) * Time.deltaTime);
        }
        else if (Time.frameCount - lastUpdate > 360)
        {
            lastUpdate = Time.frameCount;
        }
    }

    protected virtual void RotateAndAttack()
    {
        // Needs a non-null target, so detected must not be set without SetTarget.
        Vector3 diff = target.transform.position - transform.position;

        RotateToTarget(diff);

        Attacking(diff);
    }

    protected virtual void RotateToTarget(Vector3 diff)
    {
        // Zeroing y keeps the enemy upright, so it turns only around the vertical axis.
        diff.y = 0.0f;
        Quaternion targetRotation = Quaternion.LookRotation(diff, Vector3.up);
        // Lerp with a factor of deltaTime*5 eases toward the target heading a fraction at a time
        // instead of snapping to it.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }

    protected virtual void Attacking(Vector3 diff)
    {
        // Three bands by horizontal distance: within A it attacks and holds position, between A
        // and L it chases, and at L or beyond it forgets the target.
        if (GetDist(diff) <= DistThresholdA)
        {
            animator.SetBool("attack", true);
            agent.SetDestination(transform.position);
        }
        else if (GetDist(diff) > DistThresholdA && GetDist(diff) < DistThresholdL)
        {
            animator.SetBool("attack", false);

            // findPath sets only the reachable animator flag; whether the enemy moves depends on
            // the animator being in a Run-tagged state below.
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
                    // The destination is half a unit below the target's position.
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
            agent.SetDestination(transform.position);
        }
    }

    /// <summary>
    /// Horizontal distance only: y is ignored, so an enemy directly below its target counts as 0
    /// away.
    /// </summary>
    protected float GetDist(Vector3 diff)
    {
        return Mathf.Sqrt(Mathf.Pow(diff.x, 2) + Mathf.Pow(diff.z, 2));
    }

    public bool findPath()
    {
        var path = new UnityEngine.AI.NavMeshPath();

        // Switching the agent off and on makes it try to re-place itself on the NavMesh before the
        // path query.
        if (!agent.isOnNavMesh)
        {
            agent.enabled = false;
            agent.enabled = true;
        }

        // CalculatePath returns true whenever it finds a path, and that path may be partial.
        if (agent.CalculatePath(target.transform.position, path))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The animator flag is set even for an enemy that is already detected or killed; only the
    /// field is guarded.
    /// </summary>
    public virtual void SetDetected()
    {
        if (!detected && !killed)
        {
            detected = true;
        }
        animator.SetBool("detected", true);
    }

    public void SetTarget(GameObject tar)
    {
        target = tar;
    }

    public void GetHit(GameObject tar)
    {
        // The hit reaction plays on every hit, including hits on a killed enemy.
        animator.SetTrigger("hit");

        // Being hit only picks a target when idle, alive and the attacker is a Player; hits from
        // anything else just play the hit reaction.
        if (!detected && !killed && target == null && tar != null)
        {
            if (tar.CompareTag("Player"))
            {
                target = tar;
                detected = true;
                animator.SetBool("detected", true);
                agent.SetDestination(target.transform.position);
            }
        }
    }

    public void Destroy()
    {
        // The count drops at once, while the sinking coroutine runs over the next second.
        StartCoroutine(Destroying());

        enemies.numEnemies--;
    }

    protected virtual IEnumerator Destroying()
    {
        // Freezing the rigidbody stops physics from acting against the manual sinking below.
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        float timeToD = 1.0f;

        while (timeToD > 0.0f)
        {
            // Sinks 5 units per second, so about 5 units over the one-second loop, after which the
            // object is destroyed.
            transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * 5, transform.position.z);

            timeToD -= Time.deltaTime;

            yield return null;
        }

        Destroy(gameObject);
    }
}
