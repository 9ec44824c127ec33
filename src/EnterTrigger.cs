using UnityEngine;

/// <summary>
/// Tile trigger that first remembers the enemy inside it, then turns players entering or leaving
/// into orc detection or target loss.
/// </summary>
public class EnterTrigger : MonoBehaviour
{
    private GameObject enemy;

    private void OnTriggerEnter(Collider other)
    {
        // A player who enters before any orc has nothing to alert.
        if (other.CompareTag("Player") && enemy != null)
        {
            enemy.GetComponent<OrcEnemyController>().SetDetected();
            enemy.GetComponent<OrcEnemyController>().SetTarget(other.gameObject);
        }
        else if (other.CompareTag("Enemy") && other.GetComponent<OrcEnemyController>() != null)
        {
            // Only the most recent orc to enter is remembered.
            enemy = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && enemy != null)
        {
            enemy.GetComponent<OrcEnemyController>().LoseTarget();
        }
    }
}
