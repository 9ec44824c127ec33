/*
 * Drives the thief's abilities by switching its two sword Harmful components and the player's
 * flags. Start caches sibling and parent components and the stat multipliers, and Update re-reads
 * only the base damage each frame, so a damage change reaches the next activation while multiplier
 * changes do not. The secondary ability runs in two steps: Activate clears phase two,
 * SecondaryMovePhaseTwo arms both swords, their sphere colliders and key dropping, and Deactivate
 * undoes all of it. The tertiary ability keeps the player invulnerable through DamageSystem until
 * it is deactivated.
 */
using Photon.Pun;
using UnityEngine;


public class TheifAttackManager : MonoBehaviourPun, IAttackManager
{
    public ICombatMessage BaseMessage { get; set; }
    public Harmful LeftSword, RightSword;
    public AbilityManager AbilityManager { get; set; }

    DamageSystem damageSystem;

    private ThiefPlayerMovement ThiefPlayerMovement;
    PlayerAnimation playerAnimation;
    CharacterStatsMonoBehaviour csmb;
    KeySteal keySteal;
    #region Variables
    float baseDamage;
    float primaryMultiplier;
    float secondaryModifier;
    float tertiaryModifier;
    float quaternaryModifier;
    
    bool primaryFirstHit;
    
    
    
    #endregion


    #region Startup and Updates
    // Start is called before the first frame update
    void Start()
    {
        // Until something sets BaseMessage, swords armed here carry a null RootMessage.
        BaseMessage = null;


        AbilityManager = GetComponentInParent<AbilityManager>();
        damageSystem = GetComponentInParent<DamageSystem>();
        ThiefPlayerMovement = GetComponent<ThiefPlayerMovement>();

        playerAnimation = GetComponent<PlayerAnimation>();
        csmb = GetComponent<CharacterStatsMonoBehaviour>();
        keySteal = GetComponent<KeySteal>();

        // Initializes the base damage and multipliers
        baseDamage = csmb.Damage;
        primaryMultiplier = csmb.PrimaryMultiplier;
        secondaryModifier = csmb.SecondaryMultiplier;
        tertiaryModifier = csmb.TertiaryMultiplier;
        quaternaryModifier = csmb.QuaternaryMultiplier; 

        // Initializes both the swords of the player to Physical Damage
        LeftSword.DamageType = DamageType.Physical;
        RightSword.DamageType = DamageType.Physical;

        
    }

    void Update()
    {
        baseDamage = csmb.Damage;
    }

    #endregion
    #region Attack Functions
    public void ActivatePrimaryAbility()
    {
        LeftSword.CurrentlyHarmful = true;
        RightSword.CurrentlyHarmful = true;

        // Damage is fixed when the ability activates: base 10 with primary multiplier 1.5 gives
        // each sword 15 until the next activation.
        LeftSword.Damage = baseDamage * primaryMultiplier;
        LeftSword.RootMessage = BaseMessage;

        RightSword.Damage = baseDamage * primaryMultiplier;
        RightSword.RootMessage = BaseMessage;

    }

    public void ActivateQuaternaryAbility()
    {

    }

    public void ActivateSecondaryAbility()
    {
        AbilityManager.ActiveSecondary = true;
        // Only the flags change here; SecondaryMovePhaseTwo is what arms the swords.
        ThiefPlayerMovement.SecondaryAbilityPhase2 = false;
    }

    public void ActivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = true;
        // isInvul stays true until DeactivateTertiaryAbility clears it.
        damageSystem.isInvul = true;
    }

    public void DeactivatePrimaryAbility()
    {
        // Only harm is cleared; Damage and RootMessage keep their last values until the next
        // activation.
        LeftSword.CurrentlyHarmful = false;
        RightSword.CurrentlyHarmful = false;
    }

    public void DeactivateQuaternaryAbility()
    {

    }

    /// <summary>
    /// Resets everything SecondaryMovePhaseTwo turned on.
    /// </summary>
    public void DeactivateSecondaryAbility()
    {
        AbilityManager.ActiveSecondary = false;
        ThiefPlayerMovement.SecondaryAbilityPhase2 = false;
        playerAnimation.OnSecondaryPhase2(false);
        LeftSword.CurrentlyHarmful = false;
        RightSword.CurrentlyHarmful = false;
        LeftSword.GetComponent<SphereCollider>().enabled = false;
        RightSword.GetComponent<SphereCollider>().enabled = false;
        keySteal.canDrop = false;
    }
    public void DeactivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = false;
        damageSystem.isInvul = false;
    }
    public void SecondaryMovePhaseTwo()
    {
        ThiefPlayerMovement.SecondaryAbilityPhase2 = true;
        playerAnimation.OnSecondaryPhase2(true);
        LeftSword.CurrentlyHarmful = true;
        // Phase two reuses the swords with the secondary multiplier, so base 10 with multiplier 2
        // gives 20 each, and RootMessage keeps whatever the primary ability last set.
        LeftSword.Damage = baseDamage * secondaryModifier;
        RightSword.Damage = baseDamage * secondaryModifier;
        LeftSword.GetComponent<SphereCollider>().enabled = true;
        RightSword.GetComponent<SphereCollider>().enabled = true;
        RightSword.CurrentlyHarmful = true;
        // This class sets canDrop to true only here and back to false in
        // DeactivateSecondaryAbility.
        keySteal.canDrop = true;

    }
    #endregion
}
