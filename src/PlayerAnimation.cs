using UnityEngine;
using Photon.Pun;

/// <summary>
/// Caches input from AbilityManager and pushes it to the Animator every frame; the ability methods
/// only fire triggers.
/// </summary>
public class PlayerAnimation : MonoBehaviourPun
{
    Animator anim;  // Player's animator from the player's model
    float moveMagnitude;    // Float for handling movement / idle blend free (idle = 0, movement = 1)
    AbilityManager abilityManager;  // Player's AbilityManager script

    // Strafing
    float moveX;    // Magnitude to determine strafing direction & running speed (negative for strafing left)
    float moveY;    // Magnitude to determine running speed (negative for running backwards)
    bool isTest;    // Flag indicating if current level is a test level


    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();    // Grab Animator from player's model
        abilityManager = GetComponentInParent<AbilityManager>();    // Grab player's AbilityManager script
        // Needs an AbilityManager in a parent by the time Start runs.
        isTest = abilityManager.isTest; // Grab flag indicating whether level is a test level
    }

    // When OnMove method from AbilityManager runs, OnMove right here runs,
    // and implements movement animation
    public void OnMove(Vector2 movementVector)
    {

        moveMagnitude = movementVector.magnitude;   // Store movement magnitude
        moveX = movementVector.x;   // Store x movement magnitude
        moveY = movementVector.y;   // Store y movement magnitude

    }

    // Primary attack animation when input is detected
    public void OnPrimaryAttack()
    {
        // Start  "Attack" animation
        anim.SetTrigger("attacking");
        
    }

    // Tertiary ability animation when input is detected
    public void OnTertiaryAttack()
    {
        // Start "Tertiary" animation
        anim.SetTrigger("TertiaryAbility");
        
    }

    // Secondary attack animation when input is detected
    public void OnSecondaryAttack()
    {
        // Start "Secondary" animation
        anim.SetTrigger("SecondaryAbility");
        
    }

    // Set Animator values to start player death animation, and deactivate "isAlive" bool
    public void Kill()
    {
        // Clears isAlive along with the Die trigger; Revive only sets the bool back and fires no
        // trigger.
        anim.SetBool("isAlive", false);
        anim.SetTrigger("Die");
    }

    // Method for changing to Secondary Ability Phase 2 animation
    public void OnSecondaryPhase2(bool phase)
    {
        // Unlike the triggers, this bool stays set until called again with false.
        anim.SetBool("SecondaryPhase2", phase);
    }

    // Revive player by restoring "isAlive" bool value
    // Called in DeathSystem scripts
    public void Revive()
    {
        anim.SetBool("isAlive", true);
    }

    // Update is called once per frame
    private void Update()
    {
        // Don't update code if character doesn't belong to player and player is connected to photon
        // Turn off for when testing offline
        if ((!isTest && !photonView.IsMine) && PhotonNetwork.IsConnected) return;

        // Update Animator with to adjust player's movement
        anim.SetFloat("moveMagnitude", moveMagnitude);  // Update player's movement
        anim.SetFloat("moveX", moveX);  // Update player's x movement
        anim.SetFloat("moveY", moveY);  // Update player's y movement
        // Comes from AbilityManager's last physics-step check, so it can trail the current frame.
        anim.SetBool("grounded", abilityManager.isGrounded);    // Update player's grounded state
    }

}
