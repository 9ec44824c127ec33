/*
 * Keeps one row per player of the current Photon room under _content. Enabling builds the rows
 * from the room's players, the enter and leave callbacks add or remove single rows, and disabling
 * or leaving the room destroys them all. The master client's start button closes and hides the
 * room, then loads the CharacterSelection scene.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class PlayerListingsMenu : MonoBehaviourPunCallbacks
{
	[SerializeField] private Transform _content;
	[SerializeField] private PlayerListing _playerListing;

	private List<PlayerListing> _listings = new List<PlayerListing>();
	private RoomsCanvases _roomCanvases;

	
	public override void OnEnable()
	{
		base.OnEnable();
		GetCurrentRoomPlayers();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		for (int i = 0; i < _listings.Count; i++)
		{
			Destroy(_listings[i].gameObject);
		}
		_listings.Clear();
	}
	
	public void FirstInitialize(RoomsCanvases canvases)
	{
		_roomCanvases = canvases;
	}
	
	private void GetCurrentRoomPlayers()
	{
		// Outside a room there are no players to read, so enabling before a join leaves the list
		// empty.
		if(!PhotonNetwork.IsConnected)
			return;
		if(PhotonNetwork.CurrentRoom == null || PhotonNetwork.CurrentRoom.Players == null)
			return;
		foreach (KeyValuePair<int,Player> playerInfo in PhotonNetwork.CurrentRoom.Players)
		{
			AddPlayerListing(playerInfo.Value);
		}
	}

	private void AddPlayerListing(Player player)
	{
		// Rows are matched by Player reference, so a player already listed only has the name on
		// its row refreshed.
		int index = _listings.FindIndex(x => x.Player == player);
		if (index != -1)
		{
			_listings[index].SetPlayerInfo(player);
		}
		else
		{
			PlayerListing listing = Instantiate(_playerListing, _content);
			if (listing != null)
			{
				listing.SetPlayerInfo(player);
				_listings.Add(listing);
			}
		}
	}

	public override void OnLeftRoom()
	{
		// Removes the rows, so a later disable finds none left to destroy.
		_content.DestroyChildren();
		_listings.Clear();
	}

	public override void OnPlayerEnteredRoom(Player newPlayer)
	{
		AddPlayerListing(newPlayer);
	}

	public override void OnPlayerLeftRoom(Player otherPlayer)
	{
		// A player with no row is ignored.
		int index = _listings.FindIndex(x => x.Player == otherPlayer);
		if (index != -1)
		{
			Destroy(_listings[index].gameObject);
			_listings.RemoveAt(index);
		}
	}


	public void OnClickStartGame()
	{
		if(PhotonNetwork.IsMasterClient)
		{
			// A closed, invisible room takes no new joiners and drops out of lobby room lists
			// before the level loads.
			PhotonNetwork.CurrentRoom.IsOpen = false;
			PhotonNetwork.CurrentRoom.IsVisible = false;
			PhotonNetwork.LoadLevel("CharacterSelection");
		}
		
	}
}
