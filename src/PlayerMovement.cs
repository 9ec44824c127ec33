using UnityEngine;
using Cinemachine.Utility;
using Photon.Pun;

public class PlayerMovement : MonoBehaviourPun
{
    public Camera playerCamera; // Main camera of the player
    /// <summary>
    /// Read from the stats component on every use, so stat changes apply on the next physics step.
    /// </summary>
    protected float speed => csmb.MovementSpeed;  // Speed of player, as the character stats give it
    protected float jumpForce;  // Force to be used when player jumps
    protected bool isTest;  // Flag to indicate if the current level is a test level

    protected Rigidbody rb; // Player's Rigidbody
    protected AbilityManager abilityManager;    // Player's AbilityManager script
    protected DeathSystem deathSystem;    // Player's DeathSystem script
    protected CharacterStatsMonoBehaviour csmb; // Character stats suplied by CharacterStatsMonoBehaviour

    // Store movement values here, so that player faces the same direction as camera during
    // movement lock input
    protected float movementX;
    protected float movementY;
    /// <summary>
    /// The last non-zero flat facing direction, kept so turning continues when input or aim drops
    /// to zero.
    /// </summary>
    protected Vector3 lastKnownTarget;
    protected float tertiaryAbilityMoveX;
    protected float tertiaryAbilityMoveY;

    public float turnSmoothing = 15f;   // a smoothing value for turning the player.


    // Start is called before the first frame update 
    private void Start()
    {
        csmb = GetComponent<CharacterStatsMonoBehaviour>();    // Grab Character Stat script
        jumpForce = 10f;    // Determines force of character's jump
        // The Rigidbody, AbilityManager and DeathSystem come from parents; the stats come from
        // this object.
        rb = GetComponentInParent<Rigidbody>(); // Grab main rigidbody
        abilityManager = GetComponentInParent<AbilityManager>();    // Grab ability manager
        deathSystem = GetComponentInParent<DeathSystem>();  // Grab DeathSystem script
        isTest = abilityManager.isTest; // Check if current level is test level
        playerCamera = abilityManager.playerCamera; // Grab player's main camera
    }

    // Update method with new input system in place
    public void OnMove(Vector2 movementVector)
    {
        movementX = movementVector.x;
        movementY = movementVector.y;

    }

    // Jump player
    public void OnJump()
    {
        // An impulse changes velocity by force over mass, so 10 on a mass of 2 adds 5 units/s
        // upward, on top of any existing vertical velocity.
        rb.AddForce(new Vector3(0f, jumpForce, 0f), ForceMode.Impulse); // Push player upwards on jump input
    }

    // Method when tertiary ability is used so that the tertiary ability continues the 
    // players previous movement trajectory.
    public void OnTertiaryAbility()
    {
        // Store inputs of recent movement
        tertiaryAbilityMoveX = movementX;
        // Snapshot of the input at activation, so later movement input doesn't steer the dash.
        tertiaryAbilityMoveY = movementY;

        // Create movement vector
        Vector3 movement = new Vector3(tertiaryAbilityMoveX, 0.0f, tertiaryAbilityMoveY);

        RotatePlayer(movement); // Rotate player to face intended direction
    }

    public void OnSecondaryAbility() {
        
    }


    // Calculate player movement with user input
    public void FixedUpdate()
    {
        // Don't process code if character doesn't belong to player and player is connected to photon
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;
        
        // Don't process player movement if player is dead
        if (deathSystem.isDead)
        {
            // Input is cleared so a revived player stays still until new input arrives.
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
            // Secondary is tested before tertiary, so if both flags are true the secondary
            // movement wins.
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
            // All three axes are zeroed, vertical included, while any other ability holds the
            // lock.
            currentVelocity = Vector3.zero;
        }

        // Push player to intended direction
        rb.velocity = currentVelocity;
    }

    // Rotate player to face the direction of inputed movement
    protected void RotatePlayer(Vector3 movement)
    {
        // Realative forward vector given player's current forward direction and player input
        Vector3 relativeForward = movement;

        // Convert input direction into a direction relative to the player's camera
        relativeForward = playerCamera.transform.TransformDirection(relativeForward);

        relativeForward.y = 0;
        // Vector3 == is approximate, so near-zero directions also fall back. Zero input keeps
        // turning toward the previous heading.
        if (relativeForward == Vector3.zero) relativeForward = lastKnownTarget;
        else lastKnownTarget = relativeForward;

        // LookRotation rejects a zero vector, so no rotation happens until some direction has been
        // recorded.
        if (!relativeForward.AlmostZero())
        {

            Quaternion targetRot = Quaternion.LookRotation(relativeForward, Vector3.up);
            Quaternion newRot = Quaternion.Lerp(rb.rotation, targetRot, turnSmoothing * Time.deltaTime);
            rb.MoveRotation(newRot);
        }
    }

    // Rotate player to face a targeted direction.
    protected void TargetRotate(Vector3 target) {
        if (!target.AlmostZero())
        {

            Quaternion targetRot = Quaternion.LookRotation(target, Vector3.up);
            Quaternion newRot = Quaternion.Lerp(rb.rotation, targetRot, turnSmoothing * Time.deltaTime);
            rb.MoveRotation(newRot);
        }
    }

    // Normal movement method.
    // Based on ThridPersonCamera implicitly.
    protected Vector3 onNormalMove(Vector3 movement)
    {
        // Convert Player relative forward vector into global relative forward vector that is based off camera direction
        Vector3 skewedForward = playerCamera.transform.TransformDirection(movement);
        // Flattening before normalizing keeps full speed when the camera pitches. Normalizing also
        // gives partial tilt full speed, so (0.3, 0) moves as fast as (1, 0).
        skewedForward.y = 0;    // Camera pitch doesn't slow the player

        // Store pre-existing velocity's y value
        float tempYVelocity = rb.velocity.y;

        // Create new global relative forward vector 
        Vector3 currentVelocity = skewedForward.normalized * speed;

        // Insert pre-existing y value into new velocity
        currentVelocity.y = tempYVelocity;

        // Gets the raw input, not skewedForward; RotatePlayer applies the camera transform itself.
        RotatePlayer(movement);

        return currentVelocity;
    }

    // Tertiary movement
    protected Vector3 onTertiaryMove()
    {
        // The base class moves nothing here; subclasses redeclare this under the same name for
        // their dash.
        return Vector3.zero;
    }

    // Secondary movement
    protected Vector3 onSecondaryMove()
    {
        return Vector3.zero;
    }

}
