/*
 * Exercises the networked match flow with this client as master of a room that a second player,
 * bob, has joined through PhotonHost. The constructor connects, creates the room, stores the
 * room's map properties and joins bob. It also empties the static class dictionary so class
 * choices from earlier tests do not leak in. The tests then cover character selection and
 * readiness, leaving to the menu, pausing online, placing players in the maze, and copying health
 * from an owner to a remote copy.
 */
using System.Linq;
using Example;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In a room that this client created (the master) and Bob joined: selection, pause, maze, health.
    public class OnlineGameTests : EngineTest
    {
        private readonly Player bob;

        public OnlineGameTests()
        {
            // classDict is static and outlives each test, so it is emptied before the new room is
            // set up.
            PlayerManager.classDict.Clear();
            // The local pref says 9 while the room property says 7; the maze test expects 7, so
            // the room property wins.
            PlayerPrefs.SetString("mapSize", "9");
            PhotonNetwork.ConnectUsingSettings();
            Host.Frame();
            // Creating the room makes this client its master.
            PhotonNetwork.JoinOrCreateRoom("Room", new RoomOptions { MaxPlayers = 8 }, TypedLobby.Default);
            Host.Frame();
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "mapSize", "7" }, { "mapType", Builders.MazeScene } });
            bob = PhotonHost.Join("Room", "Bob");
            Host.Frame();
        }

        private static Hashtable Ready(bool ready) => new Hashtable { { "isReady", ready } };

        [Fact]
        public void SelectionShowsOnlyTheOwnSelectorAndStartsWhenEveryoneIsReady()
        {
            Host.LoadScene("CharacterSelection");
            Host.Frame();
            var mine = Object.FindObjectOfType<CharacterSelectUIController>();
            // bob's copy of the selector is owned by him and must stay hidden on this client.
            GameObject theirs = PhotonHost.Instantiate(bob, "CharacterSelector", Vector3.zero, Quaternion.identity);
            Host.Frame();
            Assert.True(mine.gameObject.activeSelf);
            Assert.False(theirs.activeSelf);

            // One step right from the default picks Archer, which is stored under the local actor
            // number.
            mine.moveSelectorRight();
            mine.playerReady();
            Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties["isReady"]);
            Assert.Equal("Archer", PlayerManager.classDict[PhotonNetwork.LocalPlayer.ActorNumber]);

            // Start requires every player to be ready; with bob not ready, nothing is spawned and
            // the scene stays.
            PhotonHost.SetProperties(bob, Ready(false));
            mine.startGame();
            Host.Frame();
            Assert.Empty(Object.FindObjectsOfType<PlayerManager>());
            Assert.Equal("CharacterSelection", Host.ActiveScene);

            PhotonHost.SetProperties(bob, Ready(true));
            mine.startGame();
            Host.Frame();
            Assert.Equal(Builders.MazeScene, Host.ActiveScene);
            Assert.True(PlayerManager.LocalPlayerInstance.transform.Find("Archer").gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AReturningPlayerIsReadyOnlyAfterPressingReadyOnThisVisitsSelector()
        {
            // Left from the last match: the player's properties go with it into this room.
            PhotonNetwork.SetPlayerCustomProperties(Ready(true));
            PhotonHost.SetProperties(bob, Ready(true));
            Host.LoadScene("CharacterSelection");
            Host.Frames(2);
            // Both ready flags already read true, yet start does nothing, because neither player
            // pressed ready on this selector.
            Object.FindObjectOfType<CharacterSelectUIController>().startGame();
            Host.Frame();
            Assert.Equal("CharacterSelection", Host.ActiveScene);
            Assert.Empty(Object.FindObjectsOfType<PlayerManager>());
        }

        [Fact]
        public void AClientThatJoinedAnotherPlayersRoomChoosesOnItsOwnSelectorAndTheMastersStartCreatesItsPlayer()
        {
            // Leaving the room and joining one that another player opened makes this client a
            // non-master.
            PhotonNetwork.LeaveRoom();
            Host.Frame();
            Player alice = PhotonHost.OpenRoom("Alice's", "Alice");
            PhotonNetwork.JoinRoom("Alice's");
            Host.Frame();
            Host.LoadScene("CharacterSelection");
            Host.Frames(2);
            var mine = Object.FindObjectOfType<CharacterSelectUIController>();
            var hers = PhotonHost.Instantiate(alice, "CharacterSelector", Vector3.zero, Quaternion.identity).GetComponent<CharacterSelectUIController>();
            Host.Frame();
            Assert.False(PhotonNetwork.IsMasterClient);
            Assert.True(mine.photonView.IsMine && mine.gameObject.activeSelf);
            Assert.False(hers.gameObject.activeSelf);

            mine.moveSelectorRight();
            mine.playerReady();
            Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties["isReady"]);
            // Alice readies on her own selector; her class reaches this client through its copy.
            PhotonHost.SetProperties(alice, Ready(true));
            // Her class arrives through an RPC on her selector's copy, keyed by her actor number.
            hers.photonView.RPC("SetPlayerClass", RpcTarget.All, "Witch", alice.ActorNumber);
            // A non-master's start creates no players.
            mine.startGame();
            Assert.Empty(Object.FindObjectsOfType<PlayerManager>());

            // The master's CreatePlayer RPC makes this client spawn its own player with its chosen
            // class, while her instantiated player shows the class the RPC delivered.
            hers.photonView.RPC("CreatePlayer", RpcTarget.All);
            GameObject herPlayer = PhotonHost.Instantiate(alice, "PlayerCharacter", Vector3.one, Quaternion.identity);
            Assert.True(PlayerManager.LocalPlayerInstance.transform.Find("Archer").gameObject.activeSelf);
            Assert.True(herPlayer.transform.Find("Witch").gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BackToMainMenuLeavesTheRoom()
        {
            Host.LoadScene("CharacterSelection");
            Host.Frames(2);
            Object.FindObjectOfType<CharacterSelectUIController>().backToMainMenu();
            Host.Frame();
            Assert.False(PhotonNetwork.InRoom);
            // The room remains open with bob alone in it after this client leaves.
            Assert.Equal(new[] { bob }, PhotonHost.Room("Room").Players.Values);
            Assert.Equal("MainMenu", Host.ActiveScene);
        }

        [Fact]
        public void OnlinePauseKeepsTimeRunningAndQuitLeavesForTheMainMenu()
        {
            // The pause screen sits under the player's canvas, and the player is spawned before
            // the maze loads.
            var pause = Builders.SpawnPlayer("Warrior", Vector3.zero).transform.Find("Canvas/Pause").GetComponent<PauseScreen>();
            Host.LoadScene(Builders.MazeScene);
            Host.Frame();
            // Online, pausing hides the HUD and shows the pause panel, but timeScale stays at 1.
            pause.OnPause(In(1f));
            Assert.Equal((0f, 1f, 1f), (pause.hud.alpha, pause.GetComponent<CanvasGroup>().alpha, Time.timeScale));

            // Hiding the cursor first makes it observable that QuitGame shows it again.
            Cursor.visible = false;
            pause.QuitGame();
            Host.Frame();
            Assert.False(PhotonNetwork.InRoom);
            Assert.True(Cursor.visible);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("MainMenu", Host.ActiveScene);
            // The room's networked objects went with it: the next match makes a fresh player.
            Assert.Empty(Object.FindObjectsOfType<PlayerManager>());
        }

        [Fact]
        public void OnlineMazeTakesTheRoomSizeAndPlacesThePlayersOnceAllHaveArrived()
        {
            GameObject me = Builders.SpawnPlayer("Warrior", Vector3.zero);
            Host.LoadScene(Builders.MazeScene);
            var maze = Object.FindObjectOfType<MazeScript>();
            // Polls until an end tile exists, bounded at 2000 frames, so a stalled generation
            // fails instead of hanging.
            for (int i = 0; i < 2000 && GameObject.Find("EndTile(Clone)") == null; i++) Host.Frame();
            Assert.Equal(7, maze.MazeWidth);
            // With only this player present nothing is placed yet, so it is still at the origin a
            // second later.
            Host.Run(1f);
            Assert.Equal(Vector3.zero, me.transform.position);

            // bob's class has to be known before his player is instantiated.
            PlayerManager.classDict[bob.ActorNumber] = "Archer";
            GameObject his = PhotonHost.Instantiate(bob, "PlayerCharacter", Vector3.one, Quaternion.identity);
            Host.Run(0.25f);
            // Once both players have arrived, this player goes to tile 0 and bob's to tile 6; each
            // respawn point follows, and each used tile is untagged.
            Assert.Equal(maze.TileList[0].transform.position, me.transform.position);
            Assert.Equal(me.transform.position, me.GetComponent<RespawnSystem>().RespawnLocation);
            Assert.Equal("Untagged", maze.TileList[0].tag);
            Assert.Equal(maze.TileList[6].transform.position, his.transform.position);
            Assert.Equal(his.transform.position, his.GetComponent<RespawnSystem>().RespawnLocation);
            Assert.Equal("Untagged", maze.TileList[6].tag);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void OwnersHealthReachesTheCopyThatAnotherActorOwns()
        {
            GameObject mine = Builders.SpawnPlayer("Warrior", Vector3.zero);
            PlayerManager.classDict[bob.ActorNumber] = "Warrior";
            GameObject copy = PhotonHost.Instantiate(bob, "PlayerCharacter", Vector3.one, Quaternion.identity);
            Host.Frame();
            var copyHealth = copy.GetComponent<PlayerHealthSystem>();

            // Damage of 30 leaves 70 on the copy; Serialize passes the owner's stream to the copy.
            mine.GetComponent<PlayerHealthSystem>().TakeDamage(30);
            PhotonHost.Serialize(mine.GetPhotonView(), copy.GetPhotonView());
            Assert.Equal((70f, 70f), (copyHealth.currentHealth, copyHealth.healthBar.slider.value));
            // The copy keeps the owner's value while its own regeneration would heal it.
            Host.Run(5f);
            Assert.Equal((70f, 70f), (copyHealth.currentHealth, copyHealth.healthBar.slider.value));
            Assert.Empty(Host.Errors);
        }
    }
}
