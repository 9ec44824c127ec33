/*
 * When a Player-tagged collider enters, increases that player's key count, hides this key and
 * hands it to the player's KeyManager.
 */
using UnityEngine;

public class KeyObjectCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            PlayerCollision pc = other.GetComponentInParent<PlayerCollision>();
            pc.keyCount = pc.keyCount + 1;
            pc.SetKeyCount(pc.keyCount);
            this.gameObject.SetActive(false);
            other.GetComponentInParent<KeyManager>().setPedestalKey(this.gameObject);
        }
    }
}
