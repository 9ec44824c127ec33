/*
 * Drives the main menu's online panel through PhotonHost. Showing the panel connects and joins the
 * lobby, creating or joining a room swaps the two room canvases, and the room and player lists
 * follow server-side changes. The constructor saves the map prefs that room creation copies into
 * room properties, loads the menu, and finds the online menu while it is inactive. The helpers
 * reach private members by name: CreateRoom fills the name input and submits it, Rows reads each
 * list row's text, and HelpText reads the room panel's hint.
 */
using System.Linq;
using Example;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OnlineMenuTests : EngineTest
    {
        private readonly OnlineMenu online;
        private readonly RoomsCanvases rooms;

        public OnlineMenuTests()
        {
            PlayerPrefs.SetString("mapSize", "11");
            PlayerPrefs.SetString("mapType", Builders.MazeScene);
            Host.LoadScene("MainMenu");
            Host.Frame();
            // Transform.Find also finds inactive children, which GameObject.Find would skip.
            online = GameObject.Find("Canvas").transform.Find("OnlineMenu").GetComponent<OnlineMenu>();
            // Passing true includes components on inactive objects.
            rooms = online.GetComponentInChildren<RoomsCanvases>(true);
        }

        private void ShowOnline()
        {
            // This nickname makes the local player's row read "Me".
            PhotonNetwork.NickName = "Me";
            online.Show();
            Host.Frame();
        }

        private void CreateRoom(string name)
        {
            var create = rooms.CreateOrJoinRoomCanvas.GetComponentInChildren<CreateRoom>();
            ((TextMeshProUGUI)create.Get("_roomName")).text = name;
            create.OnCreateRoom();
            Host.Frame();
        }

        /// <summary>
        /// Returns the first TextMeshProUGUI text of each row in child order; an empty content
        /// gives an empty array.
        /// </summary>
        private string[] Rows(Component menu)
            => ((Transform)menu.Get("_content")).Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

        private string HelpText => ((TextMeshProUGUI)rooms.CurrentRoomCanvas.Get("helpText")).text;

        [Fact]
        public void ShowConnectsAndJoinsTheLobbyAgainAfterARoomAndHideDisconnects()
        {
            // Show must switch offline mode off before it connects.
            PhotonNetwork.OfflineMode = true;
            ShowOnline();
            Assert.False(PhotonNetwork.OfflineMode);
            Assert.True(PhotonNetwork.AutomaticallySyncScene);
            Assert.True(PhotonNetwork.InLobby);

            CreateRoom("Room1");
            Assert.False(PhotonNetwork.InLobby);
            // Leaving a room puts the client back in the lobby.
            PhotonNetwork.LeaveRoom();
            Host.Frame();
            Assert.True(PhotonNetwork.InLobby);

            online.Hide();
            Host.Frame();
            // Hiding the panel disconnects and also deactivates it.
            Assert.False(PhotonNetwork.IsConnected);
            Assert.False(online.gameObject.activeSelf);
        }

        [Fact]
        public void BackFromAMatchStillConnectedShowJoinsTheLobbyAndListsTheRooms()
        {
            // Connected but outside any room, as after a match; Show must still join the lobby.
            PhotonNetwork.ConnectUsingSettings();
            Host.Frame();
            PhotonNetwork.JoinOrCreateRoom("Match", new RoomOptions(), TypedLobby.Default);
            Host.Frame();
            PhotonNetwork.LeaveRoom();
            Host.Frame();
            PhotonHost.OpenRoom("Alpha", "Bob");

            ShowOnline();
            Assert.True(PhotonNetwork.InLobby);
            // Each row reads the room name, then its maximum player count.
            Assert.Equal(new[] { "Alpha, 8" }, Rows(rooms.CreateOrJoinRoomCanvas.GetComponentInChildren<RoomListingsMenu>()));
        }

        [Fact]
        public void CreatingARoomStoresTheMapAndShowsTheRoomPanelWithTheMastersHelp()
        {
            ShowOnline();
            // An empty name creates no room.
            CreateRoom("");
            Assert.False(PhotonNetwork.InRoom);

            CreateRoom("Room1");
            Assert.Equal("Room1", PhotonNetwork.CurrentRoom.Name);
            Assert.Equal(8, PhotonNetwork.CurrentRoom.MaxPlayers);
            // The room properties come from the saved prefs: 11 and the maze scene.
            Assert.Equal("11", PhotonNetwork.CurrentRoom.CustomProperties["mapSize"]);
            Assert.Equal(Builders.MazeScene, PhotonNetwork.CurrentRoom.CustomProperties["mapType"]);
            Assert.True(rooms.CurrentRoomCanvas.gameObject.activeSelf);
            Assert.False(rooms.CreateOrJoinRoomCanvas.gameObject.activeSelf);
            Assert.StartsWith("Wait for all of the players", HelpText);

            // The click swaps the canvases at once; leaving the room completes only after a frame.
            rooms.CurrentRoomCanvas.GetComponentInChildren<LeaveRoom>().OnClick();
            Assert.False(rooms.CurrentRoomCanvas.gameObject.activeSelf);
            Assert.True(rooms.CreateOrJoinRoomCanvas.gameObject.activeSelf);
            Host.Frame();
            Assert.False(PhotonNetwork.InRoom);
        }

        [Fact]
        public void RoomListFollowsTheLobbyAndAClickJoinsTheRoom()
        {
            ShowOnline();
            var list = rooms.CreateOrJoinRoomCanvas.GetComponentInChildren<RoomListingsMenu>();
            PhotonHost.OpenRoom("Alpha", "Bob");
            PhotonHost.OpenRoom("Beta", "Cy", 4);
            PhotonHost.OpenRoom("Gamma", "Di");
            Host.Frame();
            Assert.Equal(new[] { "Alpha, 8", "Beta, 4", "Gamma, 8" }, Rows(list));

            // Closed rooms and hidden rooms both drop out of the list.
            PhotonHost.Room("Beta").IsOpen = false;
            PhotonHost.Room("Gamma").IsVisible = false;
            Host.Frame();
            Assert.Equal(new[] { "Alpha, 8" }, Rows(list));

            // A room that empties after its only player leaves also disappears.
            PhotonHost.OpenRoom("Delta", "Ed");
            Player ed = PhotonHost.Room("Delta").Players.Values.Single();
            Host.Frame();
            PhotonHost.Leave("Delta", ed);
            Host.Frame();
            Assert.Equal(new[] { "Alpha, 8" }, Rows(list));

            ((Transform)list.Get("_content")).GetChild(0).GetComponent<RoomListing>().OnClick();
            Host.Frame();
            Assert.Equal("Alpha", PhotonNetwork.CurrentRoom.Name);
            // Joining clears the lobby list, and a client that joined as non-master sees the other
            // help text.
            Assert.Empty(Rows(list));
            Assert.True(rooms.CurrentRoomCanvas.gameObject.activeSelf);
            Assert.StartsWith("Once everyone has joined", HelpText);
        }

        [Fact]
        public void PlayerListKeepsOneRowPerPlayer()
        {
            ShowOnline();
            CreateRoom("Room1");
            var list = rooms.CurrentRoomCanvas.GetComponentInChildren<PlayerListingsMenu>();
            Assert.Equal(new[] { "Me" }, Rows(list));

            Player bob = PhotonHost.Join("Room1", "Bob");
            PhotonHost.Join("Room1", "Cy");
            Host.Frame();
            // Rows follow join order and drop the player who leaves.
            Assert.Equal(new[] { "Me", "Bob", "Cy" }, Rows(list));

            PhotonHost.Leave("Room1", bob);
            Host.Frame();
            Assert.Equal(new[] { "Me", "Cy" }, Rows(list));

            // Hiding clears the rows, and Show rebuilds them from the current room immediately,
            // without a frame.
            rooms.CurrentRoomCanvas.Hide();
            Host.Frame();
            Assert.Empty(Rows(list));
            rooms.CurrentRoomCanvas.Show();
            Assert.Equal(new[] { "Me", "Cy" }, Rows(list));
        }

        [Fact]
        public void OnlyTheMasterStartsTheGameFromTheRoom()
        {
            ShowOnline();
            PhotonHost.OpenRoom("Theirs", "Bob");
            PhotonNetwork.JoinRoom("Theirs");
            Host.Frame();
            var list = rooms.CurrentRoomCanvas.GetComponentInChildren<PlayerListingsMenu>();
            // As a non-master, start leaves the room open and the scene unchanged.
            list.OnClickStartGame();
            Host.Frame();
            Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
            Assert.Equal("MainMenu", Host.ActiveScene);

            rooms.CurrentRoomCanvas.GetComponentInChildren<LeaveRoom>().OnClick();
            Host.Frame();
            CreateRoom("Mine");
            // The master's start closes and hides the room at once; the scene load follows on the
            // next frame.
            list.OnClickStartGame();
            Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
            Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
            Host.Frame();
            Assert.Equal("CharacterSelection", Host.ActiveScene);
        }
    }
}
