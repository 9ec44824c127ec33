/*
 * Alert zone for an archer. While a player is inside, it alerts the ArcherEnemyController above
 * the enemy object and keeps updating the destination to the player's current position.
 */
using UnityEngine;

public class DominManager : SightManager
{
    protected override void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            enemy.GetComponentInParent<ArcherEnemyController>().SetAlert();
            enemy.GetComponentInParent<ArcherEnemyController>().SetDest(other.transform.position);
        }
    }

    /// <summary>
    /// Repeats each physics step, so a player moving inside the zone keeps resetting where the
    /// archer walks.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            enemy.GetComponentInParent<ArcherEnemyController>().SetAlert();
            enemy.GetComponentInParent<ArcherEnemyController>().SetDest(other.transform.position);
        }

    }
}
