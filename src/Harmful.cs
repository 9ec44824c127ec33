/*
 * Weapon component that turns a trigger, collision or particle hit into a DamageCombatMessage
 * while CurrentlyHarmful is true. The message goes to the DamageSystem on the hit object or,
 * failing that, on its parents. All three handlers apply the same rules. Hits are skipped for
 * objects tagged with IgnoreTag, "Weapon" or "Immune", when no DamageSystem is found, and when
 * that DamageSystem is the sender's own. Damage, DamageType and RootMessage are read at the moment
 * of impact, so changing them affects only later hits.
 */
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using UnityEngine;

public class Harmful : MonoBehaviour
{
    /// <summary>
    /// Attached to each message as its root, so the receiving DamageSystem processes it right after
    /// the hit.
    /// </summary>
    public ICombatMessage RootMessage { get; set; }
    
    public DamageType DamageType { get; set; }
    /// <summary>
    /// Amount copied into each message at impact.
    /// </summary>
    public float Damage;

    /// <summary>
    /// No hit does anything while this is false; attack managers switch it around an attack.
    /// </summary>
    public bool CurrentlyHarmful = false;

    protected Collider Collider;

    /// <summary>
    /// The wielder's DamageSystem. Hits on it are ignored, and its object becomes the message's
    /// Attacker.
    /// </summary>
    public DamageSystem SenderDamageSystem;
    
    /// <summary>
    /// Objects with this tag are never hit; enemy weapons set it to "Enemy".
    /// </summary>
    public string IgnoreTag { get; set; }
    
    // Update is called once per frame
    void Update()
    {
        
    }

     protected virtual void Start()
    {
        Collider = gameObject.GetComponent<Collider>();
        // A sender handed in (a projectile's shooter) is kept; a weapon without one takes its owner's.
        if (SenderDamageSystem == null) SenderDamageSystem = this.GetComponentInParent<DamageSystem>();
        // Starts with no root message until an attack manager assigns one.
        RootMessage = null;
    }

    protected void OnTriggerEnter(Collider collider)
    {
        // IgnoreTag, "Weapon" and "Immune" are all skipped, so weapons never damage each other.
        if (CurrentlyHarmful && collider.gameObject.tag != IgnoreTag  && collider.gameObject.tag != "Weapon" && collider.gameObject.tag != "Immune")
        {
            print(this.gameObject.name + " COLLIDED WITH " + collider.gameObject.name + " AND HARMFUL");
            // The collider may sit on a child, so the parent chain is searched when the object
            // itself has no DamageSystem.
            DamageSystem damageSystem = collider.gameObject.GetComponent<DamageSystem>();
            if (damageSystem == null)
            {
                damageSystem = collider.gameObject.GetComponentInParent<DamageSystem>();
            }

            print("DAMAGE SYSTEM: " + damageSystem);

            // Skips self-hits and objects without a DamageSystem.
            if (SenderDamageSystem != damageSystem && damageSystem != null)
            {
                DamageCombatMessage msg = new DamageCombatMessage { RootMessage = RootMessage, DamageType = DamageType, Damage = Damage,
                                                                    Attacker = null };
                // Without a sender the message keeps Attacker null.
                if(SenderDamageSystem != null)
                    msg.Attacker = SenderDamageSystem.gameObject;
                print(msg);
                damageSystem.AddDammage(msg);
            }
        }
    }

    /// <summary>
    /// Same rules as the trigger handler, for non-trigger physics contacts.
    /// </summary>
    protected void OnCollisionEnter(Collision collision)
    {
        print("IN COLLISIONENTER");
        if (CurrentlyHarmful && collision.gameObject.tag != IgnoreTag && collision.gameObject.tag != "Weapon" && collision.gameObject.tag != "Immune")
        {
            print(this.gameObject.name + " COLLIDED WITH " + collision.gameObject.name + " AND HARMFUL");
            DamageSystem damageSystem = collision.gameObject.GetComponent<DamageSystem>();
            if (damageSystem == null)
            {
                damageSystem = collision.gameObject.GetComponentInParent<DamageSystem>();
            }

            print("DAMAGE SYSTEM: " + damageSystem);

            if (SenderDamageSystem != damageSystem && damageSystem != null)
            {
                DamageCombatMessage msg = new DamageCombatMessage { RootMessage = RootMessage, DamageType = DamageType, Damage = Damage,
                                                                    Attacker = null };
                if (SenderDamageSystem != null)
                    msg.Attacker = SenderDamageSystem.gameObject;
                print(msg);
                damageSystem.AddDammage(msg);
            }
        }
    }

    /// <summary>
    /// Same rules again, for particle systems that hit this object or are hit by it.
    /// </summary>
    protected void OnParticleCollision(GameObject other)
    {
        print("IN ParticleCOLLISIONENTER");
        if (CurrentlyHarmful && other.tag != IgnoreTag && other.tag != "Weapon" && other.tag != "Immune")
        {
            print(this.gameObject.name + " COLLIDED WITH " + other.name + " AND HARMFUL");
            DamageSystem damageSystem = other.GetComponent<DamageSystem>();
            if (damageSystem == null)
            {
                damageSystem = other.GetComponentInParent<DamageSystem>();
            }
            
            print("DAMAGE SYSTEM: " + damageSystem);

            if (SenderDamageSystem != damageSystem && damageSystem != null)
            {
                DamageCombatMessage msg = new DamageCombatMessage { RootMessage = RootMessage, DamageType = DamageType, Damage = Damage,
                                                                    Attacker = null };
                if (SenderDamageSystem != null)
                    msg.Attacker = SenderDamageSystem.gameObject;
                print(msg);
                damageSystem.AddDammage(msg);
            }
        }
    }
}
