// Host-only members that PUN lacks, kept together: the host acts for other clients on the in-process
// game server (open, join and leave rooms as other players, set their properties, copy their
// networked objects, pass on a view's stream) and resets the network between runs.
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonHost
    {
        // Another player opens a room and becomes its master.
        public static Player OpenRoom(string roomName, string nickName, int maxPlayers = 8)
        {
            GameServer.Create(roomName, new RoomOptions { MaxPlayers = maxPlayers }, false);
            return Join(roomName, nickName);
        }

        // A room on the server, for its master to change (open, visible, properties).
        public static Room Room(string roomName) => GameServer.rooms[roomName];

        public static Player Join(string roomName, string nickName)
        {
            var player = new Player(0, nickName);
            GameServer.Add(GameServer.rooms[roomName], player);
            return player;
        }

        public static void Leave(string roomName, Player player) => GameServer.Leave(GameServer.rooms[roomName], player);

        public static void SetProperties(Player player, Hashtable properties) => player.SetCustomProperties(properties);

        // This client's copy of a networked object that the given player owns.
        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation)
            => PhotonNetwork.InstantiateFor(owner.ActorNumber, prefabName, position, rotation);

        // The owner's copy writes its observed components; the other copy reads what was written.
        public static void Serialize(PhotonView owner, PhotonView copy)
        {
            var stream = new PhotonStream(true, new object[0]);
            foreach (IPunObservable o in owner.ObservedComponents.OfType<IPunObservable>()) o.OnPhotonSerializeView(stream, new PhotonMessageInfo());
            var incoming = new PhotonStream(false, stream.Data);
            foreach (IPunObservable o in copy.ObservedComponents.OfType<IPunObservable>()) o.OnPhotonSerializeView(incoming, new PhotonMessageInfo());
        }

        public static void Reset()
        {
            PhotonNetwork.offlineMode = PhotonNetwork.connected = false;
            PhotonNetwork.answers.Clear();
            PhotonNetwork.instantiated.Clear();
            PhotonNetwork.targets.Clear();
            PhotonNetwork.LocalPlayer = new Player(-1, "");
            PhotonNetwork.CurrentRoom = null;
            PhotonNetwork.InLobby = false;
            PhotonNetwork.AutomaticallySyncScene = false;
            PhotonNetwork.PhotonServerSettings = new ServerSettings();
            PhotonNetwork.lastViewId = 0;
            GameServer.rooms.Clear();
        }
    }
}
