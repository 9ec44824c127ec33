/*
 * Adds nothing to EnemyAttackManager; it exists as its own component type.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class HumanEnemyAttackManager : EnemyAttackManager
{

}
