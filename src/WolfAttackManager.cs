/*
 * Adds nothing to EnemyAttackManager; it exists as its own component type.
 */
using UnityEngine;

public class WolfAttackManager : EnemyAttackManager
{

}
