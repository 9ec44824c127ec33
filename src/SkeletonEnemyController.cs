using UnityEngine;

public class SkeletonEnemyController : EnemyController
{
    private float moveSpeed;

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
