/*
 * Implements the witch's ability hooks. The primary loads fireball settings into a child
 * ProjectileSpawner and fires when deactivated. The secondary spawns and removes an ice shard on
 * every client by RPC. The tertiary makes the character invulnerable and hidden while it is
 * active. Damage is base damage times a per-ability multiplier taken from the character stats.
 */
using Photon.Pun;
using UnityEngine;

public class WitchAttackManager : MonoBehaviourPun, IAttackManager
{
    private ProjectileSpawner fireballShooter;
    public GameObject fireball;
    public float projectileSpeed;
    public MeshRenderer staff;
    public ParticleSystem iceShard;

    public ICombatMessage BaseMessage { get; set; }
    public AbilityManager AbilityManager { get; set; }

    private DamageSystem damageSystem;
    private SkinnedMeshRenderer meshRenderer;
    private CharacterStatsMonoBehaviour csmb;
    private float baseDamage;
    private float primaryMultiplier;
    private float secondaryModifier;
    private float tertiaryModifier;
    private float quaternaryModifier;
    private GameObject clone;

    // Start is called before the first frame update
    void Start()
    {
        // The multipliers are read only here, while base damage is refreshed every frame in
        // Update.
        damageSystem = GetComponentInParent<DamageSystem>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        csmb = GetComponent<CharacterStatsMonoBehaviour>();
        AbilityManager = GetComponentInParent<AbilityManager>();
        baseDamage = csmb.Damage;
        primaryMultiplier = csmb.PrimaryMultiplier;
        secondaryModifier = csmb.SecondaryMultiplier;
        tertiaryModifier = csmb.TertiaryMultiplier;
        quaternaryModifier = csmb.QuaternaryMultiplier;

        fireballShooter = GetComponentInChildren<ProjectileSpawner>();
        fireballShooter.DamageType = DamageType.Fire;
        fireballShooter.isTest = GetComponentInParent<AbilityManager>().isTest;
        fireballShooter.MainCamera = GetComponent<PlayerMovement>().playerCamera;
        fireballShooter.sourceDamageSystem = damageSystem;

        //Sets up Ice Attack
        iceShard.gameObject.GetComponent<Harmful>().DamageType = DamageType.Ice;
        // The scene's iceShard starts harmless, and SpawnIce sets its fields just before
        // instantiating a copy of it.
        iceShard.gameObject.GetComponent<Harmful>().SenderDamageSystem = damageSystem;
        iceShard.gameObject.GetComponent<Harmful>().CurrentlyHarmful = false;
        iceShard.gameObject.GetComponent<Harmful>().RootMessage = null;
    }

    // Update is called once per frame
    void Update()
    {

        // The player camera may not be set at Start, so it is looked up again every frame while
        // missing.
        if (fireballShooter.MainCamera == null)
        {
            fireballShooter.MainCamera = GetComponent<PlayerMovement>().playerCamera;
        }
        baseDamage = csmb.Damage;
    }

    public void ActivatePrimaryAbility()
    {
        // Activation only loads the fireball settings; the shot is fired in
        // DeactivatePrimaryAbility.
        fireballShooter.Projectile = fireball;
        fireballShooter.Speed = projectileSpeed;
        fireballShooter.Damage = baseDamage * primaryMultiplier;
    }

    public void DeactivatePrimaryAbility()
    {
        if (photonView.IsMine)
        {
            // Only the owning client aims, with a ray through the center of its screen, and it
            // sends the origin and direction to all clients before the shoot RPC.
            var ray = fireballShooter.MainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            fireballShooter.photonView.RPC("SetDirection", RpcTarget.All, ray.origin, ray.direction);
            fireballShooter.photonView.RPC("ShootProjectile", RpcTarget.All);
        }
    }

    public void ActivateSecondaryAbility()
    {
        // Runs SpawnIce on every client, and each client makes its own local shard.
        photonView.RPC("SpawnIce", RpcTarget.All);
        AbilityManager.ActiveSecondary = true;


    }

    public void DeactivateSecondaryAbility()
    {
        photonView.RPC("DeleteIce", RpcTarget.All);
        AbilityManager.ActiveSecondary = false;
    }

    public void ActivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = true;
        // Invulnerability and the hidden body and staff last until DeactivateTertiaryAbility
        // undoes each of them.
        damageSystem.isInvul = true;
        meshRenderer.enabled = false;
        staff.enabled = false;
    }

    public void DeactivateTertiaryAbility()
    {
        AbilityManager.ActiveTertiary = false;
        damageSystem.isInvul = false;
        meshRenderer.enabled = true;
        staff.enabled = true;
    }

    public void ActivateQuaternaryAbility()
    {
    }

    public void DeactivateQuaternaryAbility()
    {
    }

    [PunRPC]
    public void SpawnIce()
    {
        //Sets it to harmful
        iceShard.gameObject.GetComponent<Harmful>().CurrentlyHarmful = true;
        // Each client computes the shard's damage from its own baseDamage value.
        iceShard.gameObject.GetComponent<Harmful>().Damage = baseDamage * secondaryModifier;
        //Converts local cordinate of iceshard to world cordinate
        var characterPos = transform.position;
        var forward = transform.forward;
        var rotation = transform.rotation;
        var forwardDistance = 5;
        // Places the shard 5 units in front of the character, facing the same way.
        var convertedPos = characterPos + forward * forwardDistance;
        clone = Instantiate(iceShard.gameObject, convertedPos, rotation);
    }
    [PunRPC]
    public void DeleteIce()
    {
        //Sets it to harmless
        iceShard.gameObject.GetComponent<Harmful>().CurrentlyHarmful = false;
        // clone holds only the last shard spawned on this client, so only that shard is destroyed.
        Destroy(clone);

    }
}
