using Cinemachine;
using UnityEngine;


/// <summary>
/// Puts the player into and out of a dead state. Die turns off gravity and collisions, drops a key
/// once, plays the death animation and starts the respawn timer. Revive undoes the physics and
/// animation changes.
/// </summary>
public class DeathSystem : MonoBehaviour {
    private RespawnSystem respawnSystem;

    public bool ShouldRespawn;

    public bool isDead;

    public KeyManager keyManager;

    public Rigidbody rBody;

    private int numOfKeyDrops;

    private PlayerAnimation playerAnimation;

    private void Start() {
        isDead = false;
        playerAnimation = GetComponentInChildren<PlayerAnimation>();
        respawnSystem = GetComponent<RespawnSystem>();
    }

    public void Die() {
        rBody.useGravity = false;
        rBody.detectCollisions = false;

        // Only the first Die call before a Revive drops a key, at the PlayerMovement's position.
        if (numOfKeyDrops == 0)
        {
            PlayerMovement playerMovement = GetComponentInChildren<PlayerMovement>();
            keyManager.DropKey(playerMovement.transform.position);
        }
        numOfKeyDrops++;
        print("DEAD");
        isDead = true;
        playerAnimation.Kill();
        respawnSystem.ActivateRespawnTimer();
    }

    public void Revive() {
        rBody.useGravity = true;
        rBody.detectCollisions = true;
        numOfKeyDrops = 0;
        isDead = false;
        playerAnimation.Revive();
    }
}
