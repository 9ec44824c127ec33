/*
 * Arms and disarms the warrior's two Harmful objects, sword and shield, for each ability, setting
 * their damage from character stats and mirroring each state onto the parent AbilityManager's
 * Active flags, which it combines into abilityLock. Start must run before any Activate call, since
 * it caches the stats, the AbilityManager and the multipliers. Each Activate copies BaseMessage
 * into the weapon's RootMessage; each Deactivate clears CurrentlyHarmful and the matching flag.
 */
using Photon.Pun;
using UnityEngine;

/*
Script to manage player ability damage and hitboxes.
Define how players attacks based on their character stats
 */
public class WarriorAttackManager : MonoBehaviourPun, IAttackManager
{
    public Harmful Sword, Shield;

    public ICombatMessage BaseMessage { get; set; }
    private CharacterStatsMonoBehaviour csmb;
    private float baseDamage;
    private float primaryMultiplier;
    private float secondaryModifier;
    private float tertiaryModifier;
    private float quaternaryModifier;
    public AbilityManager AbilityManager { get; set; }

    private void Start()
    {
        // Null until a caller assigns one, so a weapon armed before that gets a null RootMessage.
        BaseMessage = null;
        AbilityManager = GetComponentInParent<AbilityManager>();
        csmb = GetComponent<CharacterStatsMonoBehaviour>();
        baseDamage = csmb.Damage;
        primaryMultiplier = csmb.PrimaryMultiplier;
        secondaryModifier = csmb.SecondaryMultiplier;
        tertiaryModifier = csmb.TertiaryMultiplier;
        quaternaryModifier = csmb.QuaternaryMultiplier;
        Sword.DamageType = DamageType.Physical;
        Shield.DamageType = DamageType.Physical;

    }

    /// <summary>
    /// Only the base damage is refreshed each frame; the multipliers keep the values read in Start.
    /// </summary>
    private void Update()
    {
        //Update the Attack damage base value
        baseDamage = csmb.Damage;
    }


    public void ActivatePrimaryAbility()
    {
        Sword.CurrentlyHarmful = true;
        // Damage is fixed at activation: with base 10 and multiplier 1.5 the sword deals 15 until
        // the next activation, even if base damage changes meanwhile.
        Sword.Damage = baseDamage * primaryMultiplier;
        Sword.RootMessage = BaseMessage;
        AbilityManager.ActivePrimary = true;
    }

    public void ActivateQuaternaryAbility()
    {
        // Warrior has no quaternary ability
    }

    public void ActivateSecondaryAbility()
    {
        // Swaps the box hit area for the sphere one; DeactivateSecondaryAbility swaps them back,
        // so the two calls must be paired.
        Sword.GetComponent<BoxCollider>().enabled = false;
        Sword.GetComponent<SphereCollider>().enabled = true;
        Sword.CurrentlyHarmful = true;
        Sword.Damage = baseDamage * secondaryModifier;
        Sword.RootMessage = BaseMessage;
        AbilityManager.ActiveSecondary = true;
    }

    public void ActivateTertiaryAbility()
    {
        Shield.CurrentlyHarmful = true;
        Shield.Damage = baseDamage * tertiaryModifier;
        Shield.RootMessage = BaseMessage;
        AbilityManager.ActiveTertiary = true;
    }

    public void DeactivatePrimaryAbility()
    {
        Sword.CurrentlyHarmful = false;
        AbilityManager.ActivePrimary = false;
    }

    public void DeactivateSecondaryAbility()
    {
        Sword.GetComponent<BoxCollider>().enabled = true;
        Sword.GetComponent<SphereCollider>().enabled = false;
        Sword.CurrentlyHarmful = false;
        AbilityManager.ActiveSecondary = false;
    }

    public void DeactivateTertiaryAbility()
    {
        Shield.CurrentlyHarmful = false;
        AbilityManager.ActiveTertiary = false;
    }

    public void DeactivateQuaternaryAbility()
    {
        // Warrior has no quaternary ability
    }
}
