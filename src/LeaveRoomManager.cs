/*
 * After the player leaves a Photon room, shows the cursor, restores normal time scale and loads
 * the MainMenu scene.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaveRoomManager : MonoBehaviourPunCallbacks
{
    public override void OnLeftRoom()
    {
        Cursor.visible = true;
        Time.timeScale = 1;
        PhotonNetwork.LoadLevel("MainMenu");
    }
}
