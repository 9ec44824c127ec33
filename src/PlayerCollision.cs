using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCollision : MonoBehaviourPun
{
    public PlayerMovement player;
    public PortalManager portals;
    public Text countText;  // Text to be modified in-game during collisions
    public Text winText;    // Text to display you won after winning game
    public int keyCount;    // Count keeping track of how many keys player has collected

    private void Start()
    {
        player = GetComponentInChildren<PlayerMovement>();
        SetKeyCount(0);

    }

    public void SetKeyCount(int value)
    {
        keyCount = value;
        // Negative counts clamp to zero, so -1 shows as "Key(s): 0".
        if (value < 0) keyCount = 0;
        countText.text = "Key(s): " + keyCount.ToString();
    }

    [PunRPC]
    public void SetKeyCount(int value, int actorNum)
    {
        // Runs on every client that receives the RPC; only the copy whose owner matches actorNum
        // updates, and that is the same copy on each client.
        if (photonView.OwnerActorNr == actorNum)
        {
            keyCount = value;
            if (value < 0) keyCount = 0;
            countText.text = "Key(s): " + keyCount.ToString();
        }
        
        
    }

    public void SetWinText()
    {
        winText.text = "YOU WON!!!";
    }

    [PunRPC]
    public void Kick()
    {
        PhotonNetwork.LeaveRoom();
    }
}
