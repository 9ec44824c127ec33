using Photon.Pun;
using UnityEngine;
using Cinemachine.Utility;

public class WitchPlayerMovement : PlayerMovement
{

    // Calculate player movement with user input
    public void FixedUpdate()
    {
        // Don't process code if character doesn't belong to player and player is connected to photon
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;
        
        // Don't process player movement if player is dead
        if (deathSystem.isDead)
        {
            print("DEAD");
            movementX = 0;
            movementY = 0;
            return;
        }

        // Starts at zero because there is no final else. A lock from primary or quaternary leaves
        // every axis, vertical included, at zero.
        Vector3 currentVelocity = Vector3.zero;

        Vector3 movement = new Vector3(movementX, 0.0f, movementY);

        // Grab main camera if null
        if (playerCamera == null) playerCamera = abilityManager.playerCamera;

        // If player is not in the middle of an ability, make player run normally
        if (!abilityManager.abilityLock) 
        {
            currentVelocity = onNormalMove(movement);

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

        // Push player to intended direction
        rb.velocity = currentVelocity;
    }

    #region Movement Methods
    /// <summary>
    /// Ignores its argument and turns toward the flattened screen-centre aim, so this character
    /// faces where the camera looks even when running sideways.
    /// </summary>
    protected void RotatePlayer(Vector3 movement)
    {
        // Change player rotation based on camera direction
        movement = playerCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)).direction;
        movement.y = 0;
        if (movement == Vector3.zero) movement = lastKnownTarget;
        else lastKnownTarget = movement;

        if (!movement.AlmostZero())
        {

            Quaternion targetRot = Quaternion.LookRotation(movement, Vector3.up);
            // At a 0.02 fixed step, a smoothing of 15 turns 30% of the remaining angle per step.
            Quaternion newRot = Quaternion.Lerp(rb.rotation, targetRot, turnSmoothing * Time.deltaTime);
            rb.MoveRotation(newRot);
        }
    }

    protected Vector3 onNormalMove(Vector3 movement)
    {
        
        
        // Convert Player relative forward vector into global relative forward vector that is based off camera direction
        Vector3 skewedForward = playerCamera.transform.TransformDirection(movement);
        skewedForward.y = 0;    // Camera pitch doesn't slow the player
        print(movement);

        // Store pre-existing velocity's y value
        float tempYVelocity = rb.velocity.y;

        // Create new global relative forward vector 
        Vector3 currentVelocity = skewedForward.normalized * speed;

        // Insert pre-existing y value into new velocity
        currentVelocity.y = tempYVelocity;

        // Binds to this class's RotatePlayer, not the base one.
        RotatePlayer(movement);

        return currentVelocity;
    }

    // Tertiary movement
    // Player should dash and keep rotation of dash
    protected Vector3 onTertiaryMove()
    {
        Vector3 tertiaryMovement = new Vector3(tertiaryAbilityMoveX, 0.0f, tertiaryAbilityMoveY);
        Vector3 skewedForward = playerCamera.transform.TransformDirection(tertiaryMovement);
        skewedForward.y = 0;

        // The dash keeps no vertical velocity, so speed 6 gives 15 units/s flat; stored input of
        // zero gives no motion.
        Vector3 currentVelocity = skewedForward.normalized * 2.5f * speed;  // Dash distance
        TargetRotate(lastKnownTarget);

        return currentVelocity;
    }
    #endregion

}
