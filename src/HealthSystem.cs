/*
 * Holds an object's health and shows every change on its HealthBar. Damage also notifies an
 * attached EnemyController, so a hit can set the enemy's target. healthBar must be assigned before
 * Start runs.
 */
using Photon.Pun;
using UnityEngine;

public class HealthSystem : MonoBehaviourPun
{
    public HealthBar healthBar;
    public float maxHealth;
    public float currentHealth;
    EnemyController enemy;

    // Start is called before the first frame update
    void Start()
    {
        healthBar.SetMaxHealth(maxHealth);
        currentHealth = maxHealth;

        enemy = GetComponent<EnemyController>();
    }

    public void SetMaxHealth(float maxHealth)
    {
        this.maxHealth = maxHealth;
        healthBar.SetMaxHealth(maxHealth);
        ResetBar();
    }

    public void TakeDamage(float damage, GameObject tar)
    {
        // There is no lower clamp, so health can go below zero, and UpdateEnemyMotion treats that
        // as dead.
        currentHealth -= damage;

        if (enemy != null)
        {
            enemy.GetHit(tar);
        }

        ResetBar();
    }

    public void Heal(float life)
    {
        currentHealth += life;

        // Heal clamps at maxHealth: 90 + 25 with a max of 100 gives 100.
        if (currentHealth > maxHealth)
            currentHealth = maxHealth;

        ResetBar();
    }

    private void ResetBar()
    {
        healthBar.SetHealth(currentHealth);
    }

    /// <summary>
    /// Sets the value directly, with no clamp.
    /// </summary>
    public void UpdateHealth(float currentHealth)
    {
        this.currentHealth = currentHealth;
        ResetBar();
    }
}
