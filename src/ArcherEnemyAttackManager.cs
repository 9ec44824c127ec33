/*
 * Archer enemy attack manager; it adds nothing to EnemyAttackManager.
 */
using UnityEngine;

public class ArcherEnemyAttackManager : EnemyAttackManager
{
}
