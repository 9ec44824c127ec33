/*
 * Leave button handler: asks Photon to leave the room and swaps straight back to the lobby panel,
 * without waiting for OnLeftRoom.
 */
using UnityEngine;
using Photon.Pun;

public class LeaveRoom : MonoBehaviour
{
    private RoomsCanvases _roomsCanvases;

    public void FirstInitialize(RoomsCanvases canvases)
    {
        _roomsCanvases = canvases;
    }
    
    public void OnClick()
    {
        PhotonNetwork.LeaveRoom();
        _roomsCanvases.CurrentRoomCanvas.Hide();
        _roomsCanvases.CreateOrJoinRoomCanvas.Show();
    }
}
