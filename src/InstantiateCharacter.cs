/*
 * Spawns the local player's character over the network, at the origin, only if none exists yet. In
 * local multiplayer mode it spawns a second character at (5, 5, 5) and splits the screen between
 * the two cameras as left and right halves.
 */
using Photon.Pun;
using UnityEngine;

public class InstantiateCharacter : MonoBehaviour
{
    public void createPlayer()
    {
        if (PlayerManager.LocalPlayerInstance == null)
        {
            GameObject player = PhotonNetwork.Instantiate("PlayerCharacter", Vector3.zero, Quaternion.identity, 0);
            if (GameObject.Find("Multiplayer").GetComponent<MultiplayerManager>().multi)
            {
                GameObject player2 = PhotonNetwork.Instantiate("PlayerCharacter", new Vector3(5, 5, 5), Quaternion.identity);
                player.GetComponentInChildren<Camera>().rect = new Rect(0.0f, 0.0f, 0.5f, 1.0f);
                player2.GetComponentInChildren<Camera>().rect = new Rect(0.5f, 0.0f, 0.5f, 1.0f);
            }
        }
    }
}
