/*
 * A stand point trigger that moves an orc on to its next patrol point when it arrives, and again
 * if it lingers inside.
 */
using UnityEngine;

public class StandPointTrigger : MonoBehaviour
{
    private int time;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // Any Enemy-tagged collider entering here must carry an OrcEnemyController.
            other.GetComponent<OrcEnemyController>().ChangePoint();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // One shared counter, raised once per stay callback for every enemy inside; when a
            // callback finds it above 300 it resets to 0 and moves that enemy on.
            if (time <= 300)
            {
                time++;
            }
            else
            {
                time = 0;
                other.GetComponent<OrcEnemyController>().ChangePoint();
            }
        }
    }
}
