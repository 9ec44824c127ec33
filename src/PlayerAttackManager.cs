/*
 * Implements IAttackManager with every ability method left empty, so activating or deactivating
 * any ability has no effect, and BaseMessage holds only what a caller assigns.
 */
using Photon.Pun;
using UnityEngine;

public class PlayerAttackManager : IAttackManager
{
    public ICombatMessage BaseMessage { get; set; }

    public void ActivatePrimaryAbility()
    {
    }

    public void ActivateQuaternaryAbility()
    {
    }

    public void ActivateSecondaryAbility()
    {
    }

    public void ActivateTertiaryAbility()
    {
    }

    public void DeactivatePrimaryAbility()
    {
    }

    public void DeactivateQuaternaryAbility()
    {
    }

    public void DeactivateSecondaryAbility()
    {
    }

    public void DeactivateTertiaryAbility()
    {
    }
}
