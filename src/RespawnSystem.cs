/*
 * Brings a character back after a delay. ActivateRespawnTimer starts a countdown of RespawnTime
 * seconds, Update lowers it each frame, and at zero Respawn runs. Respawn moves the object to
 * RespawnLocation, revives it through DeathSystem and heals it by the gap to maxHealth.
 * SetRespawnLocation and Respawn can also be called as Photon RPCs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class RespawnSystem : MonoBehaviourPun
{
    public float RespawnTime;

    private DeathSystem deathSystem;
    private HealthSystem healthSystem;

    public Vector3 RespawnLocation;

    private bool isRespawning;
    private float currentRespawnTime;

    void Start()
    {
        isRespawning = false;
        deathSystem = GetComponent<DeathSystem>();
        healthSystem = GetComponent<HealthSystem>();
        currentRespawnTime = 0;
    }

    void Update()
    {
        if (isRespawning)
        {
            currentRespawnTime -= Time.deltaTime;

            if (currentRespawnTime <= 0)
            {
                currentRespawnTime = 0;
                isRespawning = false;
                Respawn();
            }
        }
    }

    /// <summary>
    /// Starts the respawn timer.
    /// </summary>
    public void ActivateRespawnTimer()
    {
        isRespawning = true;
        currentRespawnTime = RespawnTime;
    }

    [PunRPC]
    public void SetRespawnLocation(Vector3 respawnLocation)
    {
        RespawnLocation = respawnLocation;
    }

    [PunRPC]
    public void Respawn()
    {
        gameObject.transform.position = RespawnLocation;
        deathSystem.Revive();
        // For example, with 70 of 100 health, this heals by 30.
        healthSystem.Heal(healthSystem.maxHealth - healthSystem.currentHealth);
    }

}
