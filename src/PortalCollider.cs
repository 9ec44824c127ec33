/*
 * Portal trigger: when a collider tagged Player enters, asks that player's PortalManager for the
 * linked portal's position and moves the player there, gated by the CoolDownManager portal
 * cooldown.
 */
using Cinemachine;
using UnityEngine;

public class PortalCollider : MonoBehaviour

{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            CoolDownManager cdm = other.GetComponentInParent<CoolDownManager>();
            // Moves the player only while PortalReady reports true, then restarts that
            // cooldown.
            if (cdm.PortalReady)
            {
                PlayerCollision pc = other.GetComponentInParent<PlayerCollision>();
                // The lookup is keyed by this portal's position, which PortalManager turns back
                // into a grid node id.
                Vector3 destination = pc.portals.GiveLinkedPortalPosition(GetComponentInParent<Transform>().position);
                Debug.Log("PlayerPos:" + pc.player.transform.position);
                // Moves the object carrying PlayerCollision, which can be a parent of the collider
                // that entered.
                pc.transform.position = destination;
                cdm.StartPortalCooldown();
            }
        }
    }
}
