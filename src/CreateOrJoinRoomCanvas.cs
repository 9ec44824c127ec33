/*
 * Lobby panel holding the create-room and room-list menus: FirstInitialize hands the shared
 * RoomsCanvases to both, and Show and Hide switch the panel's GameObject on and off.
 */
using UnityEngine;

public class CreateOrJoinRoomCanvas : MonoBehaviour
{
    [SerializeField] private CreateRoom _createRoom;
    [SerializeField] private RoomListingsMenu _roomListingsMenu;
    private RoomsCanvases _canvases;
    
    public void FirstInitialize(RoomsCanvases canvases)
    {
        _canvases = canvases;
        
        _createRoom.FirstInitialize(canvases);
        _roomListingsMenu.FirstInitialize(canvases);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
