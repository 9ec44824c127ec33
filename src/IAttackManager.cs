/// <summary>
/// Ability slots of a character or enemy: each ability is switched on and off by animation events.
/// </summary>
public interface IAttackManager
{
    ICombatMessage BaseMessage { get; set; }

    void ActivatePrimaryAbility();
    void DeactivatePrimaryAbility();
    void ActivateSecondaryAbility();
    void DeactivateSecondaryAbility();
    void ActivateTertiaryAbility();
    void DeactivateTertiaryAbility();
    void ActivateQuaternaryAbility();
    void DeactivateQuaternaryAbility();
}
