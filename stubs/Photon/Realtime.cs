// Stand-in for Photon Realtime (players, rooms, room options, lobby, app settings) and
// ExitGames.Client.Photon's Hashtable.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    // Object keys; a missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }

        internal void Merge(Hashtable other)
        {
            foreach (KeyValuePair<object, object> pair in other) base[pair.Key] = pair.Value;
        }
    }
}

namespace Photon.Realtime
{
    using ExitGames.Client.Photon;
    using Photon.Pun;

    public class Player
    {
        internal Player(int actorNumber, string nickName)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
        }

        public int ActorNumber { get; internal set; }

        public string NickName { get; set; }

        public Hashtable CustomProperties { get; } = new Hashtable();

        public bool IsLocal => this == PhotonNetwork.LocalPlayer;

        /// <summary>
        /// Merges at once and raises no callback; PUN sends the change through the server, calls
        /// OnPlayerPropertiesUpdate, and treats a null value as removing the key.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            CustomProperties.Merge(propertiesToSet);
            return true;
        }
    }

    public class RoomInfo
    {
        protected bool isOpen = true, isVisible = true;

        internal RoomInfo(string name, int maxPlayers)
        {
            Name = name;
            MaxPlayers = maxPlayers;
        }

        public string Name { get; }

        public int MaxPlayers { get; protected set; }

        public virtual int PlayerCount { get; internal set; }

        public bool RemovedFromList { get; internal set; }

        public Hashtable CustomProperties { get; } = new Hashtable();
    }

    public class Room : RoomInfo
    {
        internal Room(string name, RoomOptions options) : base(name, options.MaxPlayers)
        {
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        internal int nextActor = 1;

        public override int PlayerCount => Players.Count;

        public int MasterClientId => Players.Count == 0 ? 0 : Players.Keys.Min();

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                GameServer.Changed(this);
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                GameServer.Changed(this);
            }
        }

        /// <summary>
        /// No OnRoomPropertiesUpdate is raised here either; only a client in the lobby hears of the
        /// change.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            CustomProperties.Merge(propertiesToSet);
            GameServer.Changed(this);
            return true;
        }

        // What the lobby's list shows of this room now.
        internal RoomInfo Snapshot(bool removed)
        {
            var info = new RoomInfo(Name, MaxPlayers) { PlayerCount = PlayerCount, RemovedFromList = removed };
            info.CustomProperties.Merge(CustomProperties);
            return info;
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public int PlayerTtl;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class AppSettings
    {
        public string AppIdChat = "";
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByClientLogic,
    }
}
