/*
 * Destroys a projectile five seconds after it spawns, or on its first trigger contact with
 * anything other than another projectile, a SightManager object, an "Enter"-tagged object or its
 * IgnoreTag.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public string IgnoreTag;
    private float timeAlive;

    void Start()
    {
        timeAlive = 0;
    }

    void Update()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > 5) Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The skips come first, so overlapping projectiles and sight zones never destroy it.
        if(other.gameObject.GetComponent<Projectile>() != null) return;
        if(other.gameObject.GetComponent<SightManager>() != null) return;
        if(other.gameObject.tag == "Enter") return;
        if (other.tag != IgnoreTag)
        {
            Destroy(gameObject);
        }
        
    }
}
