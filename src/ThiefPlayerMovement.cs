using Photon.Pun;
using UnityEngine;
using Cinemachine.Utility;

/// <summary>
/// Adds a two-phase secondary. Normal running uses the base RotatePlayer, so this character turns
/// toward the input direction, unlike Archer and Witch.
/// </summary>
public class ThiefPlayerMovement : PlayerMovement
{
    /// <summary>
    /// Chooses which secondary phase runs each physics step while ActiveSecondary is true; nothing
    /// in this class sets it.
    /// </summary>
    public bool SecondaryAbilityPhase2 = false; // Flag to indicate that the Secondary Ability has switched to its second phase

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

        }
        // Eliminate player movement while using secondary abilityManager.ActiveSecondary
        else if (abilityManager.ActiveSecondary)
        {
            // If Secondary Ability is still in Phase 1, proceed with phase 1 movement
            if (SecondaryAbilityPhase2) currentVelocity = onSecondaryPhase2();
            else currentVelocity = onSecondaryPhase1();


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

        // Dashes at 2.5 times speed with vertical velocity dropped, so speed 6 gives 15 units/s.
        Vector3 currentVelocity = skewedForward.normalized * 2.5f * speed;
        TargetRotate(lastKnownTarget);

        return currentVelocity;
    }

    // Rotate according secondary to camera direction/player target
    private Vector3 onSecondaryPhase1()
    {
        secondaryPhase1Rotate();
        // Phase 1 holds the player still, vertical included, while turning toward the aim.
        return Vector3.zero;
    }

    // Secondary ability phase 2 movement
    // Player dash
    private Vector3 onSecondaryPhase2()
    {
        // Get player's forward direction to propel from
        Vector3 forward = this.gameObject.transform.forward;
        forward.y = 0;
        // Dashes along the current facing at 3 times speed with vertical velocity zeroed, so speed
        // 6 gives 18 units/s.
        Vector3 currentVelocity = forward.normalized * 3f * speed;
        
        // Finally adjust direction of dash based on camera direction/player target
        TargetRotate(lastKnownTarget);

        return currentVelocity;
    }

    // Rotate player based on the camera's' direction input.
    private void secondaryPhase1Rotate() {
        // Store camera forward direction vector in player relative direction
        Vector3 relativeForward = playerCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)).direction;
        relativeForward.y = 0;
        // The aim is stored even while the body only eases toward it; phase 2 and the tertiary
        // dash then turn toward this stored value.
        if (relativeForward == Vector3.zero) relativeForward = lastKnownTarget;
        else lastKnownTarget = relativeForward;

        // Check if direction matches player's previous forward direction
        if (!relativeForward.AlmostZero())
        {

            Quaternion targetRot = Quaternion.LookRotation(relativeForward, Vector3.up);
            Quaternion newRot = Quaternion.Lerp(rb.rotation, targetRot, turnSmoothing * Time.deltaTime);
            rb.MoveRotation(newRot);
        }
    }

}
