/*
 * One row in the lobby room list: it keeps the RoomInfo, shows the room name and player cap, and
 * joins that room by name when clicked.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class RoomListing : MonoBehaviour
{
        [SerializeField] private TextMeshProUGUI _text;

        public RoomInfo RoomInfo { get; private set; }
        
        public void SetRoomInfo(RoomInfo roomInfo)
        {
	        RoomInfo = roomInfo;
	        // A room named Arena with MaxPlayers 8 shows as "Arena, 8".
	        _text.text = roomInfo.Name + ", " + roomInfo.MaxPlayers;
        }
        
        public void OnClick()
        {
	        PhotonNetwork.JoinRoom(RoomInfo.Name);
        }
}
