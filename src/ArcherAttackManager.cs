/*
 * Drives an archer's attacks through a child ProjectileSpawner. Start copies stats and wires the
 * spawner to the player's camera. The Activate methods load projectile settings or raise ability
 * flags on the AbilityManager, and the Deactivate methods fire. Only the owning client fires,
 * sending the aim ray and a shoot call to every client by RPC. Start must run before any ability
 * call, because it fills the spawner's camera and the cached multipliers.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class ArcherAttackManager : MonoBehaviourPun, IAttackManager
{
    private ProjectileSpawner bow;

    public Projectile arrow;
    public DamageSystem damageSystem;
    public float projectileSpeed;

    private CharacterStatsMonoBehaviour csmb;

    /// <summary>
    /// Horizontal pixel spread for the secondary volley: offsets run -81, -54, -27, 0, 27, 54, 81,
    /// giving seven arrows.
    /// </summary>
    private float MaxOffset = 81;
    private float offsetStep = 27;

    private float baseDamage, primaryMultiplier, secondaryModifier, tertiaryModifier, quaternaryModifier;

    private List<Projectile> secondaryAbilityArrows;

    public ICombatMessage BaseMessage { get; set; }

    public AbilityManager AbilityManager { get; set; }

    public void Start()
    {
        secondaryAbilityArrows = new List<Projectile>();
        csmb = GetComponent<CharacterStatsMonoBehaviour>();
        baseDamage = csmb.Damage;
        primaryMultiplier = csmb.PrimaryMultiplier;
        secondaryModifier = csmb.SecondaryMultiplier;
        tertiaryModifier = csmb.TertiaryMultiplier;
        quaternaryModifier = csmb.QuaternaryMultiplier;

        bow = GetComponentInChildren<ProjectileSpawner>();
        AbilityManager = GetComponentInParent<AbilityManager>();
        bow.isTest = AbilityManager.isTest;

        bow.DamageType = DamageType.Projectile;
        bow.MainCamera = GetComponent<PlayerMovement>().playerCamera;

        bow.Direction = bow.MainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

        bow.sourceDamageSystem = damageSystem;

        bow.Projectile = arrow.gameObject;
        bow.Speed = projectileSpeed;
    }

    void Update()
    {
        // Only the base damage is refreshed each frame; the multipliers keep the values read in
        // Start.
        baseDamage = csmb.Damage;
    }

    public void ActivatePrimaryAbility()
    {
        bow.Projectile = arrow.gameObject;
        bow.Speed = projectileSpeed;
        // Damage is set when the ability starts; the shot itself is sent later from
        // DeactivatePrimaryAbility.
        bow.Damage = baseDamage * primaryMultiplier;
        bow.sourceDamageSystem = damageSystem;
    }
    public void ActivateQuaternaryAbility()
    {
    }

    public void ActivateSecondaryAbility()
    {
        AbilityManager.ActiveSecondary = true;
    }

    public void ActivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = true;
    }

    public void DeactivatePrimaryAbility()
    {
        if (photonView.IsMine)
        {
            Ray currentDir = bow.MainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            // The direction RPC goes out before the shoot RPC, with the same all-clients target,
            // so every copy fires along the owner's current aim.
            bow.photonView.RPC("SetDirection", RpcTarget.All, currentDir.origin, currentDir.direction);
            bow.photonView.RPC("ShootProjectile", RpcTarget.All);
        }
    }

    public void DeactivateQuaternaryAbility()
    {   
    }

    public void DeactivateSecondaryAbility()
    {
        for (float offset = -MaxOffset; offset <= MaxOffset; offset += offsetStep)
        {
            shootArrow(offset);
        }
        // Clears the flag raised in ActivateSecondaryAbility once the whole volley has been sent.
        AbilityManager.ActiveSecondary = false;
    }

    public void DeactivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = false;
    }

    private void shootArrow(float offset)
    {
        bow.Projectile = arrow.gameObject;
        bow.Speed = projectileSpeed;
        // The settings are reloaded for every arrow, so any values left by the primary ability are
        // replaced with secondary damage.
        bow.Damage = baseDamage * secondaryModifier;
        bow.sourceDamageSystem = damageSystem;
        if (photonView.IsMine)
        {
            // The offset moves the screen point sideways from the centre in pixels, so the arrows'
            // rays fan out across the view.
            Ray currentDir = bow.MainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 + offset, Screen.height / 2, 0));
            bow.photonView.RPC("SetDirection", RpcTarget.All, currentDir.origin, currentDir.direction);
            bow.photonView.RPC("ShootProjectile", RpcTarget.All);
        }
    }
}
