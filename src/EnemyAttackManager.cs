/*
 * Attack manager for enemies. Its Start collects every Harmful component in its children as a
 * physical weapon that ignores objects tagged "Enemy". The ability calls arm and disarm weapon 0
 * or 1.
 */
using UnityEngine;

public class EnemyAttackManager : MonoBehaviour, IAttackManager
{
    /// <summary>
    /// Replaced in Start by the Harmful components found under this object; the primary ability
    /// uses index 0 and the secondary uses index 1.
    /// </summary>
    public Harmful[] weapons;
    public float baseDamage;

    public float primaryMultiplier;

    /// <summary>
    /// Set to null in Start and copied into each weapon's RootMessage when an ability activates.
    /// </summary>
    public ICombatMessage BaseMessage { get; set; }

    void Start()
    {
        weapons = this.GetComponentsInChildren<Harmful>();
        foreach(Harmful wep in weapons)
        {
            wep.DamageType = DamageType.Physical;
            wep.IgnoreTag = "Enemy";
        }
        BaseMessage = null;
    }

    public void ActivatePrimaryAbility()
    {
        // Arms weapon 0 with baseDamage times primaryMultiplier, for example 10 times 1.5 gives
        // 15. It stays harmful until DeactivatePrimaryAbility.
        weapons[0].CurrentlyHarmful = true;
        weapons[0].Damage = baseDamage * primaryMultiplier;
        weapons[0].RootMessage = BaseMessage;
    }

    public void ActivateQuaternaryAbility()
    {

    }

    public void ActivateSecondaryAbility()
    {
        weapons[1].CurrentlyHarmful = true;
        weapons[1].Damage = baseDamage * primaryMultiplier;
        weapons[1].RootMessage = BaseMessage;
    }

    public void ActivateTertiaryAbility()
    {

    }

    public void DeactivatePrimaryAbility()
    {
        weapons[0].CurrentlyHarmful = false;
    }

    public void DeactivateSecondaryAbility()
    {
        weapons[1].CurrentlyHarmful = false;
    }

    public void DeactivateTertiaryAbility()
    {

    }

    public void DeactivateQuaternaryAbility()
    {

    }
}
