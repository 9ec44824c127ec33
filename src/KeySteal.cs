/*
 * While canDrop is set, a collision with an object that has a KeyManager on itself or a parent
 * asks every client by RPC to drop a key at this object's position.
 */
using Photon.Pun;
using UnityEngine;

public class KeySteal : MonoBehaviourPun
{
    /// <summary>
    /// Off by default, so collisions do nothing until this is set to true.
    /// </summary>
    public bool canDrop = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        if (canDrop)
        {
            var keyManager = collision.gameObject.GetComponent<KeyManager>();

            if (keyManager == null)
            {
                keyManager = collision.gameObject.GetComponentInParent<KeyManager>();
                if (keyManager == null)
                {
                    return;
                }
            }

            Vector3 pos = this.gameObject.transform.position;
            keyManager.photonView.RPC("DropKey", RpcTarget.All, pos);
        }
    }
}
