/*
 * Menu panel whose Show connects to Photon and joins the lobby, and whose Hide disconnects.
 */
using Photon.Pun;
using UnityEngine;

public class OnlineMenu : MonoBehaviourPunCallbacks
{
    private void Initialize()
    {
        Debug.Log("Initialize Connection to Photon Server");
        
        PhotonNetwork.OfflineMode = false;
        // With scene sync on, a level loaded by the master client is loaded by the other clients
        // in the room too.
        PhotonNetwork.AutomaticallySyncScene = true;
        // Back from a match the client is still connected and no OnConnectedToMaster comes, so
        // the lobby is joined here.
        if (!PhotonNetwork.ConnectUsingSettings() && !PhotonNetwork.InLobby)
            PhotonNetwork.JoinLobby();
    }

    public override void OnConnectedToMaster()
    {
        // Joins only when not already in a lobby; the log line runs either way.
        if (!PhotonNetwork.InLobby)
            PhotonNetwork.JoinLobby();
        Debug.Log("Photon: Joining Lobby");
    }

    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();
        Debug.Log("Photon: Joined Lobby");
    }

    public void Show()
    {
        Initialize();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        PhotonNetwork.Disconnect();
        gameObject.SetActive(false);
    }
}
