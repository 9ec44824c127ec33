/*
 * A sight trigger: when a Player enters it, the enemy above it is marked detected and given that
 * player as its target.
 */
using UnityEngine;

public class SightManager : MonoBehaviour
{
    protected GameObject enemy;

    void Start()
    {
        // GetComponentInParent checks this object first, and every object has a Transform, so this
        // is this object's own GameObject; the EnemyController is then searched from here upward.
        enemy = GetComponentInParent<Transform>().gameObject;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            Debug.Log("detected");
            enemy.GetComponentInParent<EnemyController>().SetDetected();
            enemy.GetComponentInParent<EnemyController>().SetTarget(other.gameObject);
        }
    }
}
