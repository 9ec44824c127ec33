using UnityEngine;
using UnityEngine.InputSystem;
using Photon.Pun;


// Script for assigning each ability to a button
public class AbilityManager : MonoBehaviourPun
{

    /// <summary>
    /// Overwritten every physics step with whether animator layer 1 is in a state named "Attack",
    /// so a value set elsewhere holds only until the next step.
    /// </summary>
    public bool ActivePrimary = false;  // Flag to indicate player is using primary ability
    /// <summary>
    /// Set and cleared by the character's attack manager; while any Active flag is true,
    /// abilityLock stays on.
    /// </summary>
    public bool ActiveSecondary = false;    // Flag to indicate player is using secondary ability
    public bool ActiveTertiary = false; // Flag to indicate player is using teritary ability
    public bool ActiveQuaternary = false;
    public LayerMask groundLayers;  // Layers the player is currently posing as "ground"
    /// <summary>
    /// When true, Start switches Photon to offline mode, so the ownership guards in this class let
    /// the player through.
    /// </summary>
    public bool isTest = false; // Flag to indicate if the level is a test level
    
    public Camera playerCamera; // Main camera of the player
    MeshCollider playerCollider;    // Player's collider
    PlayerMovement playerMovement;
    PlayerAnimation playerAnimation;
    DeathSystem deathSystem;
    CoolDownManager cooldownManager;
    Animator anim;

    /// <summary>
    /// Recomputed every physics step as the OR of the four Active flags; while true, attack inputs
    /// are ignored and movement leaves normal running.
    /// </summary>
    public bool abilityLock = false;    // Flag to adjust player movement based on what ability they are using
    public bool isGrounded = true;  // Flag to indicate if the player is grounded

    // Start is called before the first frame update
    private void Start()
    {
        playerCamera = GetComponentInChildren<Camera>();   // Grab camera from children
        playerCollider = GetComponentInChildren<MeshCollider>();    // Grab player collider from children
        playerMovement = GetComponentInChildren<PlayerMovement>();  // Grab PlayerMovement instance from child
        playerAnimation = GetComponentInChildren<PlayerAnimation>();
        cooldownManager = GetComponent<CoolDownManager>();
        deathSystem = GetComponent<DeathSystem>();
        anim = GetComponentInChildren<Animator>(); // Grab Animator instance from child

        // When testing offline
        if (isTest) PhotonNetwork.OfflineMode = true;   // Set Photon network to offline mode
        
    }

    // Called every physics step
    private void FixedUpdate()
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;
        
        // Don't update player if player is dead
        if (deathSystem.isDead) return;
            
        // Only the owning or offline instance refreshes this, so other copies keep their last
        // grounded value.
        IsGrounded();   // Run capsule check to see if the player is grounded
        AbilityActivity();  // Update player's current ability usage
        
    }

    #region Input System
    // Methods within Input System's Player Input component.
    // Each method corresponds to a different input (move, jump, etc.)

    // Move method
    // Called during the Move input.
    public void OnMove(InputAction.CallbackContext context)
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        // Don't process player movement if player is dead
        if (deathSystem.isDead) return;

        Vector2 movementVector = context.ReadValue<Vector2>();  // Gather player input into movement vector
        // The method is looked up by name on the runtime type, so a subclass's own OnMove is
        // reached; a plain call through the PlayerMovement field would bind to the base method,
        // which is not virtual.
        playerMovement.GetType().InvokeMember("OnMove", System.Reflection.BindingFlags.InvokeMethod, null, playerMovement, new object[] { movementVector });   // Assign movement vector to this player's instance of playerMovement
        playerAnimation.OnMove(movementVector); // Send movement vector to PlayerAnimation instance

    }

    // Jump method
    // Method is called during zthe Jump input
    public void OnJump(InputAction.CallbackContext context)
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        // Don't process player if player is dead
        if (deathSystem.isDead) return;

        // Player only jumps if they are on the ground, once a press
        if (isGrounded && context.performed)
        {
            // Only the performed phase jumps, giving one impulse per press; isGrounded is the
            // value from the last physics step.
            playerMovement.GetType().InvokeMember("OnJump", System.Reflection.BindingFlags.InvokeMethod, null, playerMovement, null);
        }
    }

    // Primary attack method
    // Method is called during the Primary Attack input
    public void OnPrimaryAttack(InputAction.CallbackContext context)
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        // Don't process input if player is dead
        if (deathSystem.isDead) return;

        // Process input only if not in the middle of another ability, button isn't released,
        // and the primary ability isn't on cooldown
        if (!abilityLock && !context.canceled && cooldownManager.PrimaryReady)
        {
            // Only the canceled phase is filtered, so started and performed can both reach here
            // for one press; the ready check runs again on each.
            playerAnimation.OnPrimaryAttack();   // Activate Animation script's primary attack animation

            // Start a cooldown of the Primary Ability
            cooldownManager.StartPrimaryCooldown();
        }
    }

    // Secondary attack method
    // Method is called during the Secondary Attack input
    public void OnSecondaryAttack(InputAction.CallbackContext context)
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        // Don't process input if player is dead
        if (deathSystem.isDead) return;

        // Process input only if not in the middle of another ability, button isn't released,
        // and the secondary ability isn't on cooldown
        if (!abilityLock && !context.canceled && cooldownManager.SecondaryReady)
        {
            playerAnimation.OnSecondaryAttack();     // Activate Animation script's secondary attack animation
            
            // Start a cooldown of the Secondary Ability
            cooldownManager.StartSecondaryCooldown();
        }
    }

    // Tertiary ability method
    // Method is called during the Tertiary Ability input
    public void OnTertiaryAbility(InputAction.CallbackContext context)
    {
        // Make sure player is online and owns character
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        // Don't process input if player is dead
        if (deathSystem.isDead) return;

        // Process input only if not in the middle of another ability, button isn't released,
        // and the tertiary ability isn't on cooldown
        if (!abilityLock && !context.canceled && cooldownManager.TertiaryReady)
        {
            playerAnimation.OnTertiaryAttack();  // Play Animation script's tertiary attack animation
            // Reflection again, so a subclass's own OnTertiaryAbility runs and captures the dash
            // direction at activation.
            playerMovement.GetType().InvokeMember("OnTertiaryAbility", System.Reflection.BindingFlags.InvokeMethod, null, playerMovement, null);    // Switch to tertiary ability movement
            
            // Start a cooldown of the Tertiary Ability
            cooldownManager.StartTertiaryCooldown();            
        }
    }

    #endregion

    #region Ability Logic

    // Determine if players is on the ground with a capsule check
    void IsGrounded()
    {
        // The capsule runs from the collider's centre down to its bottom, with a radius of 20% of
        // the half-height. For example, a half-height of 1 gives a radius of 0.2, so the check
        // reaches 0.2 below the collider.
        isGrounded = Physics.CheckCapsule(playerCollider.bounds.center, new Vector3(playerCollider.bounds.center.x, playerCollider.bounds.min.y, playerCollider.bounds.center.z), playerCollider.bounds.extents.y * 0.2f, groundLayers);
    }

    // Updates player's ability usage
    // Determines which movement to use in improving player movement performance
    // and adjusting movement during an ability
    private void AbilityActivity()
    {
        // Grab player animator throughout the match for potential need of grabbing new Animator
        // during a Photon match
        if (anim == null) anim = GetComponentInChildren<Animator>();
        
        // Determine if player is currently using primary ability
        ActivePrimary = anim.GetCurrentAnimatorStateInfo(1).IsName("Attack");
        
        // Determine if player is using an ability
        abilityLock = ActiveQuaternary || ActiveTertiary || ActiveSecondary || ActivePrimary;        

    }

    #endregion

}
