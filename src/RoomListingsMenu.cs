/*
 * Mirrors the lobby room list as one row per room under _content, applying each OnRoomListUpdate
 * batch as adds and removals. On joining a room it shows the current-room panel, hides the lobby
 * panel and destroys every row.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class RoomListingsMenu : MonoBehaviourPunCallbacks
{
	[SerializeField] private Transform _content;
	[SerializeField] private RoomListing _roomListing;
	
	private List<RoomListing> _listings = new List<RoomListing>();
	private RoomsCanvases _roomCanvases;

	public void FirstInitialize(RoomsCanvases canvases)
	{
		_roomCanvases = canvases;
	}
	public override void OnJoinedRoom()
	{
		_roomCanvases.CurrentRoomCanvas.Show();
		// The rows are rebuilt later only from new OnRoomListUpdate batches.
		_content.DestroyChildren();
		_listings.Clear();
		_roomCanvases.CreateOrJoinRoomCanvas.Hide();
	}
	
	public override void OnRoomListUpdate(List<RoomInfo> roomList)
	{
		Debug.Log("Photon: Updating Room List");
		foreach (RoomInfo info in roomList)
		{
			// A removed room loses its row; a removed room that was never listed is ignored.
			if (info.RemovedFromList)
			{
				int index = _listings.FindIndex(x => x.RoomInfo.Name.Equals(info.Name));
				if (index != -1)
				{
					Destroy(_listings[index].gameObject);
					_listings.RemoveAt(index);
				}
			}
			else
			{
				int index = _listings.FindIndex(x => x.RoomInfo.Name.Equals(info.Name));
				// Rows are keyed by room name, so a room already listed keeps its row and its
				// first RoomInfo.
				if (index == -1)
				{
					Debug.Log("Photon: Adding Room");
					RoomListing listing = Instantiate(_roomListing, _content);
					if (listing != null)
					{
						_listings.Add(listing);
						listing.SetRoomInfo(info);
					}
				}
			}
		}
	}
}
