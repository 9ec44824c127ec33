// Stand-in for PUN 2's PhotonNetwork and the Photon game server, which runs in process: no network.
// The server's answers reach the client as callbacks on the next frame, as PUN's do.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public static class PhotonNetwork
    {
        internal static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        internal static readonly Queue<Action> answers = new Queue<Action>();
        internal static readonly List<GameObject> instantiated = new List<GameObject>();
        internal static bool offlineMode, connected;
        internal static int lastViewId;

        static PhotonNetwork()
        {
            Engine.Updating += Dispatch;
        }

        public static ServerSettings PhotonServerSettings { get; internal set; } = new ServerSettings();

        public static Player LocalPlayer { get; internal set; } = new Player(-1, "");

        public static Room CurrentRoom { get; internal set; }

        public static bool AutomaticallySyncScene { get; set; }

        public static bool OfflineMode
        {
            get => offlineMode;
            set
            {
                if (value == offlineMode) return;
                CurrentRoom = null;
                InLobby = false;
                connected = false;
                offlineMode = value;
                LocalPlayer.ActorNumber = value ? 1 : -1;
                if (value) Answer(() => Callback(t => t.OnConnectedToMaster()));
            }
        }

        public static bool IsConnected => offlineMode || connected;

        public static bool InLobby { get; internal set; }

        public static bool InRoom => CurrentRoom != null;

        public static bool IsMasterClient => offlineMode || (InRoom && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber);

        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }

        public static Player[] PlayerList
            => InRoom ? CurrentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray() : offlineMode ? new[] { LocalPlayer } : new Player[0];

        public static bool ConnectUsingSettings()
        {
            if (IsConnected) return false;
            Answer(() =>
            {
                connected = true;
                Callback(t => t.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            Answer(() =>
            {
                if (CurrentRoom != null && !offlineMode) GameServer.Leave(CurrentRoom, LocalPlayer);
                CurrentRoom = null;
                InLobby = false;
                connected = false;
                offlineMode = false;
                LocalPlayer.ActorNumber = -1;
                Callback(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby()
        {
            if (!connected || InRoom) return false;
            Answer(() =>
            {
                InLobby = true;
                Callback(t => t.OnJoinedLobby());
                List<RoomInfo> list = GameServer.rooms.Values.Where(r => r.IsOpen && r.IsVisible).Select(r => r.Snapshot(false)).ToList();
                Callback(t => t.OnRoomListUpdate(list));
            });
            return true;
        }

        /// <summary>
        /// typedLobby is ignored here; PUN lists a room it creates in the given lobby.
        /// </summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!IsConnected || InRoom) return false;
            Answer(() =>
            {
                if (offlineMode || !GameServer.rooms.ContainsKey(roomName)) Enter(GameServer.Create(roomName, roomOptions, offlineMode), true);
                else Join(roomName);
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!connected || InRoom) return false;
            Answer(() => Join(roomName));
            return true;
        }

        private static void Join(string roomName)
        {
            if (GameServer.rooms.TryGetValue(roomName, out Room room) && room.IsOpen && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers)) Enter(room, false);
            else Callback(t => t.OnJoinRoomFailed(32758, "Game does not exist"));
        }

        private static void Enter(Room room, bool created)
        {
            InLobby = false;
            GameServer.Add(room, LocalPlayer);
            CurrentRoom = room;
            if (created) Callback(t => t.OnCreatedRoom());
            Callback(t => t.OnJoinedRoom());
        }

        // Offline the local room, if any, is left at once.
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (offlineMode)
            {
                Left();
                return true;
            }
            if (!InRoom) return false;
            Answer(() =>
            {
                if (CurrentRoom == null) return;
                GameServer.Leave(CurrentRoom, LocalPlayer);
                LocalPlayer.ActorNumber = -1;
                Left();
                Callback(t => t.OnConnectedToMaster());
            });
            return true;
        }

        // Automatic clean-up: the room's networked objects go with it, then OnLeftRoom.
        private static void Left()
        {
            CurrentRoom = null;
            foreach (GameObject go in instantiated) UnityEngine.Object.Destroy(go);
            instantiated.Clear();
            Callback(t => t.OnLeftRoom());
        }

        /// <summary>
        /// Only loads the scene on this client; PUN's LoadLevel loads asynchronously and, when
        /// AutomaticallySyncScene is on at the master, makes the other clients in the room load the
        /// same level.
        /// </summary>
        public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

        /// <summary>
        /// group and data are ignored here; in PUN, data reaches the new object's PhotonView as
        /// InstantiationData, and the object is also created on the other clients in the room.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
            => InstantiateFor(LocalPlayer.ActorNumber, prefabName, position, rotation);

        // Clones the prefab registered under that name; its views get ViewIDs and the owner before Awake.
        internal static GameObject InstantiateFor(int actorNumber, string prefabName, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
                return null;
            }
            return (GameObject)Engine.Clone(prefab, null, false, position, rotation, clone =>
            {
                instantiated.Add(clone);
                foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>(true))
                {
                    view.ownerActorNr = actorNumber;
                    view.ViewID = actorNumber * 1000 + ++lastViewId;
                }
            });
        }

        public static bool SetPlayerCustomProperties(Hashtable customProperties) => LocalPlayer.SetCustomProperties(customProperties);

        internal static void Answer(Action answer) => answers.Enqueue(answer);

        private static void Dispatch()
        {
            while (answers.Count > 0) answers.Dequeue()();
        }

        internal static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (MonoBehaviourPunCallbacks target in targets.ToList())
            {
                if (!targets.Contains(target)) continue;
                try
                {
                    call(target);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // The game server's rooms; other clients act on them through PhotonHost.
    internal static class GameServer
    {
        internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        internal static Room Create(string name, RoomOptions options, bool offline)
        {
            var room = new Room(name, options);
            if (!offline) rooms[name] = room;
            return room;
        }

        internal static void Add(Room room, Player player)
        {
            player.ActorNumber = room.nextActor++;
            room.Players[player.ActorNumber] = player;
            Changed(room);
            if (player != PhotonNetwork.LocalPlayer && PhotonNetwork.CurrentRoom == room)
            {
                PhotonNetwork.Answer(() => PhotonNetwork.Callback(t => t.OnPlayerEnteredRoom(player)));
            }
        }

        internal static void Leave(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            if (room.PlayerCount == 0) rooms.Remove(room.Name);
            Changed(room);
            if (player != PhotonNetwork.LocalPlayer && PhotonNetwork.CurrentRoom == room)
            {
                PhotonNetwork.Answer(() => PhotonNetwork.Callback(t => t.OnPlayerLeftRoom(player)));
            }
        }

        // Tells a client in the lobby what changed in the room list.
        internal static void Changed(Room room)
        {
            if (!PhotonNetwork.InLobby) return;
            bool removed = !rooms.ContainsKey(room.Name) || !room.IsOpen || !room.IsVisible;
            RoomInfo info = room.Snapshot(removed);
            PhotonNetwork.Answer(() => PhotonNetwork.Callback(t => t.OnRoomListUpdate(new List<RoomInfo> { info })));
        }
    }
}
