using UnityEngine;
using Photon.Pun;



#pragma warning disable 1591
/// <summary>
/// Main document to relay projectile -- think bullet -- information to the game.
/// </summary>
public class ProjectileSpawner : MonoBehaviourPun
{    

    /// <summary>
    /// The projectile to spawn.
    /// </summary>
    public GameObject Projectile
	{
		get;set;
	}

    /// <summary>
    /// The main camera.
    /// </summary>
    public Camera MainCamera
    {
        get; set; 
    }

    /// <summary>
    /// The collective speed of the projectile.
    /// </summary>
    public float Speed
	{
		get;set;
	}

    public float Damage
    {
        get; set;
    }

    public DamageType DamageType
    {
        get; set;
    }

    public string IgnoreTag
    {
        get; set;
    }

    public Ray Direction{
        get;set;
    }

    public DamageSystem sourceDamageSystem{
        get;set;
    }

    public bool isTest
    {
        get;set;
    }

    // Start is called before the first frame update
    public void Start()
    {
        
    }

    public void Update()
    {

    }

    /// <summary>
    /// This must reach clients before ShootProjectile, which reads Direction.
    /// </summary>
    [PunRPC]
    public void SetDirection(Vector3 origin, Vector3 direction)
    {
        Direction = new Ray(origin, direction);
    }

    [PunRPC]
    public void ShootProjectile()
    {
        // Each client that receives the RPC spawns its own plain copy. The prefab needs Harmful
        // and Rigidbody components.
        GameObject projectile = Instantiate(this.Projectile, gameObject.transform.position, Quaternion.LookRotation(Direction.direction, Vector3.up));
        projectile.GetComponent<Harmful>().DamageType = this.DamageType;
        projectile.GetComponent<Harmful>().SenderDamageSystem = sourceDamageSystem;
        projectile.GetComponent<Harmful>().IgnoreTag = IgnoreTag;
        projectile.GetComponent<Harmful>().Damage = Damage;
        projectile.GetComponent<Harmful>().CurrentlyHarmful = true;
        // Ray normalizes its direction, so the force has magnitude Speed. For example, Speed 500
        // pushes with 500 along the aim.
        projectile.GetComponent<Rigidbody>().AddForce(Direction.direction * Speed);
    }
}
#pragma warning restore 1591
