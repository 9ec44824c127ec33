/*
 * An enemy that keeps the base EnemyController behaviour unchanged: Start defers to the base, and
 * Update runs the shared motion logic every frame.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.AI;
using Debug = UnityEngine.Debug;
using Vector3 = UnityEngine.Vector3;

public class HumanEnemyController : EnemyController
{
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEnemyMotion();
    }
}
