using Photon.Pun;
using UnityEngine;

namespace Com.MyCompany.MyGame
{
    /// <summary>
    /// Character selection scene object: every client makes its own selector, owned by it, when the
    /// scene starts.
    /// </summary>
    public class GameNetworkManager : MonoBehaviour
    {
        void Start()
        {
            PhotonNetwork.Instantiate("CharacterSelector", Vector3.zero, Quaternion.identity);
        }
    }
}
