/*
 * Creates or joins a Photon room by the typed name and reacts to the room callbacks. A successful
 * create swaps the lobby panel for the current-room panel and publishes the map settings saved in
 * PlayerPrefs as room properties, and leaving swaps the panels back. FirstInitialize must run
 * before these callbacks, since they use the stored RoomsCanvases.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;


public class CreateRoom : MonoBehaviourPunCallbacks
{
    [SerializeField] private TextMeshProUGUI _roomName;
    
    private RoomsCanvases _canvases;
    
    public void FirstInitialize(RoomsCanvases canvases)
    {
        _canvases = canvases;
    }

    public void OnCreateRoom()
    {
        // Rooms made here hold at most 8 players.
        var roomOptions = new Photon.Realtime.RoomOptions() { MaxPlayers = 8, PlayerTtl=30 };
        
        // An empty name sends no request, so nothing changes on screen.
        if (_roomName.text.Length > 0)
        {
            // If a room with this name already exists it is joined instead, and OnCreatedRoom does
            // not fire for this client.
            PhotonNetwork.JoinOrCreateRoom(_roomName.text, roomOptions, Photon.Realtime.TypedLobby.Default);
            
        }
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();
        
        _canvases.CurrentRoomCanvas.Show();
        _canvases.CreateOrJoinRoomCanvas.Hide();
        
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        // Room custom properties are shared with every player in the room, so later joiners can
        // read the creator's map settings.
        props.Add("mapSize", PlayerPrefs.GetString("mapSize"));
        props.Add("mapType", PlayerPrefs.GetString("mapType", ""));
        PhotonNetwork.CurrentRoom.SetCustomProperties(props);
        Debug.Log("Photon: Created Room Successfully.");
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        
        _canvases.CurrentRoomCanvas.Hide();
        _canvases.CreateOrJoinRoomCanvas.Show();
        Debug.Log("Photon: Left Room Successfully.");
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        base.OnCreateRoomFailed(returnCode, message);
        
        Debug.LogError("Photon: Create Room Failed.");
    }
}
