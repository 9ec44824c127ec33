using UnityEngine;
using Photon.Pun;

/// <summary>
/// Lock that uses up a key, plays the win sequence, lifts the player and later sends a kick.
/// </summary>
public class LockCollision : MonoBehaviourPun
{
    
    PlayerCollision playerCol;

    public Animator animation;

    float totalTime = 0f;

    bool collided;

    public Material winSkybox;

    bool winPending = true;
    

    private void OnTriggerEnter(Collider other)
    {
        // The collider may be on a child object, so PlayerCollision is looked up in the parents.
        if (other.tag.Equals("Player"))
        {

            PlayerCollision otherPlayer = other.GetComponentInParent<PlayerCollision>();

            // Without a key nothing starts; the player who spends the key is the winner.
            if (otherPlayer.keyCount > 0)
            {
                playerCol = otherPlayer;

                collided = true;

                otherPlayer.keyCount--;

                otherPlayer.SetKeyCount(otherPlayer.keyCount);



                animation.SetBool("hasKey", true);

                RenderSettings.skybox = winSkybox;

                

            }
        }

    }

    private void Update()
    {
        if (collided == true)
        {
            totalTime += Time.deltaTime;
        }

        // After 4 seconds the player is lifted 50 units and shown the win text once; winPending
        // blocks repeats.
        if (totalTime > 4 && winPending == true)
        {
            playerCol.transform.position = new Vector3(playerCol.transform.position.x, playerCol.transform.position.y + 50, playerCol.transform.position.z);

            playerCol.SetWinText();

            winPending = false;
        }

        // After 24 seconds the Kick RPC is sent to all clients once.
        if(totalTime > 24 && collided)
        {
            print("Kicking");
            collided = false;
            playerCol.GetComponent<PhotonView>().RPC("Kick", RpcTarget.All);
        }
    }
}
