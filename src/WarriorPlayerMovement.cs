using UnityEngine;
using Cinemachine.Utility;
using Photon.Pun;

/// <summary>
/// Uses the base running and rotation and adds only a tertiary dash. FixedUpdate is redeclared so
/// its onTertiaryMove call binds to this class's version.
/// </summary>
public class WarriorPlayerMovement : PlayerMovement
{

    // Calculate player movement with user input
    public void FixedUpdate()
    {
        // Don't process code if character doesn't belong to player and player is connected to photon
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;
        
        // Don't process player movement if player is dead
        if (deathSystem.isDead)
        {
            movementX = 0;
            movementY = 0;
            return;
        }

        Vector3 currentVelocity;

        Vector3 movement = new Vector3(movementX, 0.0f, movementY);

        // Grab main camera if null
        if (playerCamera == null) playerCamera = abilityManager.playerCamera;

        // If player is not in the middle of an ability, make player run normally
        if (!abilityManager.abilityLock) 
        {
            currentVelocity = onNormalMove(movement);
            print(movement);
            
        }
        // Stop player movement while performing secondary attack
        else if (abilityManager.ActiveSecondary)
        {
            currentVelocity = onSecondaryMove();

        }
        // Player will charge in failed dash direction when tertiary attack is performed
        else if (abilityManager.ActiveTertiary)
        {
            currentVelocity = onTertiaryMove();
        }
        // Stop player movement if player still in some attack phase
        else
        {
            currentVelocity = Vector3.zero;

        }

        // Push player to intended direction
        rb.velocity = currentVelocity;
    }

    // Add tertiary to base player movement
    protected Vector3 onTertiaryMove()
    {
        Vector3 tertiaryMovement = new Vector3(tertiaryAbilityMoveX, 0.0f, tertiaryAbilityMoveY);
        Vector3 skewedForward = playerCamera.transform.TransformDirection(tertiaryMovement);
        skewedForward.y = 0;

        // 2.5 times speed with vertical velocity dropped, so speed 6 gives 15 units/s. Stored
        // input of zero gives no motion.
        Vector3 currentVelocity = skewedForward.normalized * 2.5f * speed;
        TargetRotate(lastKnownTarget);

        return currentVelocity;
    }

}
