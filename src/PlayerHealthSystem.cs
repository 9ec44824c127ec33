using UnityEngine;
using System.Runtime.Versioning;


public class PlayerHealthSystem : HealthSystem
{
    // Time since last decrease in health
    public float TimeSinceLastDamage = 0;
    /// <summary>
    /// Elapsed time up to which healing ticks have been paid; it is reset to TimeToWait on each
    /// hit.
    /// </summary>
    float LastSecond = 0;
    DeathSystem deathSystem; // Scrip containing deathPlayer()
    public bool justHit = false;    // Flag to indicate if player has just taken damage
    public float HealthPerTick; // HP recovery per tick (tick value is HealthTick)
    public float TimeToWait;    // Time spent without taking damage before passive HP recovery is activated
    public float HealthTick;    // Time ticks between health recovery times


    CharacterStatsMonoBehaviour csmb;   // Character stats returned from CharacterStatsMonoBehaviours script

    // Start is called before the first frame update
    void Start()
    {
        TimeSinceLastDamage = 0;
        LastSecond = 0;
        justHit = false;
        
        // Assign appropriate max health value
        csmb = GetComponentInChildren<CharacterStatsMonoBehaviour>();    // Grab script withcharacter stats values
        maxHealth = csmb.Hp;    // Assign max health to health stat of chosen character
        healthBar.SetMaxHealth(maxHealth);  // Adjust player's health bar
        currentHealth = maxHealth;  // Set current health to max health value

        deathSystem = GetComponent<DeathSystem>();

    }

    private void FixedUpdate()
    {
        TimeSinceLastDamage += Time.deltaTime;  // Update time elapsed after player is hit  

        // Read every step, so a value passed to SetMaxHealth holds only until the next physics
        // step.
        maxHealth = csmb.Hp;    // Keep max health in sync with character stats

        // Kill player if damage is greater than or equal to player's current health
        if (justHit)
        {
            justHit = false;
            TimeSinceLastDamage = 0;
            LastSecond = TimeToWait;
            // Death is checked here, not in TakeDamage, so several hits in one step lead to a
            // single check.
            if (currentHealth <= 0) deathSystem.Die();

        }

        HealOverTime(); // Determine if player is healing

    }

    #region HandleHealthBar
    // Method to set the max health of the player
    public void SetMaxHealth(float maxHealth)
    {
        // Set value to input value
        this.maxHealth = maxHealth;
        healthBar.SetMaxHealth(maxHealth);

        ResetBar();

    }

    // Method to cause damage to player character
    public void TakeDamage(float damage, GameObject tar = null)
    {
        Debug.Log("Just Hit");
        currentHealth -= damage;   // Lower current health by damage value
        // Health may go below zero here; the flag defers the death check to FixedUpdate.
        justHit = true;

        ResetBar();
    }

    // Method to heal player character
    public void Heal(float life)
    {
        currentHealth += life;     // Increase current health by input value

        // Don't allow current health to exceed max health. Set current health to max value.
        if (currentHealth > maxHealth) currentHealth = maxHealth;

        ResetBar();
    }

    // Method to set current health of health bar for health bar hitbox adjusting
    private void ResetBar()
    {
        healthBar.SetHealth(currentHealth);
    }

    private void HealOverTime()
    {
        // For example, with TimeToWait 3 and HealthTick 1, after a hit the first heal comes at 4
        // seconds, then at 5, 6 and so on. With HealthTick 0, healing runs every step once the
        // wait is over.
        if (TimeSinceLastDamage > TimeToWait && (TimeSinceLastDamage - LastSecond) >= HealthTick)
        {
            // Advances one tick per step, so a backlog, such as LastSecond still 0 after Start, is
            // repaid over consecutive steps rather than at once.
            LastSecond += HealthTick;
            Heal(HealthPerTick);
        }
    }
    #endregion
}
