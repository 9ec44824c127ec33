/*
 * Panel shown while inside a room. FirstInitialize passes the shared RoomsCanvases on to the
 * player list and the leave button, and Show picks its help text by whether this client is master
 * before activating the panel.
 */
using Photon.Pun;
using UnityEngine;
using TMPro;

public class CurrentRoomCanvas : MonoBehaviourPun
{
    [SerializeField] private PlayerListingsMenu _playerListingsMenu;
    [SerializeField] private LeaveRoom _leaveRoom;
    [SerializeField] private TextMeshProUGUI helpText;
    private RoomsCanvases _canvases;

    public void FirstInitialize(RoomsCanvases canvases)
    {
        _canvases = canvases;
        
        _playerListingsMenu.FirstInitialize(canvases);
        _leaveRoom.FirstInitialize(canvases);
    }

    public void Show()
    {
        // Master client status is read each time the panel is shown, once the room is joined.
        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master client can start, because PlayerListingsMenu.OnClickStartGame does
            // nothing for other clients.
            helpText.text = "Wait for all of the players to join, and then press start game.";
        }
        else
        {
            helpText.text = "Once everyone has joined, tell the player who started the room to press start game.";
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
