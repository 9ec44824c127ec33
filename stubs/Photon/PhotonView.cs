// Stand-in for PUN 2's PhotonView, RPCs, serialization streams and the MonoBehaviour bases that
// src derives from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        private readonly Queue<object> data;

        internal PhotonStream(bool write, IEnumerable<object> incoming)
        {
            IsWriting = write;
            data = new Queue<object>(incoming);
        }

        public bool IsWriting { get; }

        internal IEnumerable<object> Data => data;

        public void SendNext(object obj) => data.Enqueue(obj);

        public object ReceiveNext() => data.Dequeue();
    }

    public struct PhotonMessageInfo
    {
    }

    public class PhotonView : MonoBehaviour
    {
        internal int ownerActorNr;

        public int ViewID;

        public List<Component> ObservedComponents = new List<Component>();

        // A scene object's view belongs to the room's master.
        public int OwnerActorNr => ownerActorNr != 0 ? ownerActorNr
            : PhotonNetwork.OfflineMode ? PhotonNetwork.LocalPlayer.ActorNumber : PhotonNetwork.CurrentRoom?.MasterClientId ?? 0;

        public Player Owner => OwnerActorNr == PhotonNetwork.LocalPlayer.ActorNumber ? PhotonNetwork.LocalPlayer
            : PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.Players.TryGetValue(OwnerActorNr, out Player p) ? p : null;

        public bool IsMine => PhotonNetwork.OfflineMode || OwnerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;

        // Targets that include this client run the [PunRPC] method on this object's components at once.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // AllViaServer and buffered targets run here at once too, and no other client receives
            // the call; in PUN, ViaServer calls wait for the server's echo and buffered ones are
            // kept for players who join later.
            bool here = target == RpcTarget.MasterClient ? PhotonNetwork.IsMasterClient : target != RpcTarget.Others && target != RpcTarget.OthersBuffered;
            if (!here) return;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC)) && m.GetParameters().Length == parameters.Length);
                if (method == null) continue;
                try
                {
                    method.Invoke(mb, parameters);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        // The view on this object or its nearest parent.
        public PhotonView photonView => GetComponentInParent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.targets.Add(this);

        public virtual void OnDisable() => PhotonNetwork.targets.Remove(this);

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnCreateRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }
    }

    public static class GameObjectExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }
}

namespace Photon.Pun.UtilityScripts
{
    // Placeholder for PUN's utility scripts namespace: MazeScript and Player3rdPersonCamera import it
    // and call nothing from it.
    public static class Placeholder
    {
    }
}
