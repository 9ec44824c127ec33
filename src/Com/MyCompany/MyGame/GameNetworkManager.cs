using UnityEngine;

namespace Com.MyCompany.MyGame
{
    /// <summary>
    /// Scene object that the character selection screen can be pointed at.
    /// </summary>
    public class GameNetworkManager : MonoBehaviour
    {
    }
}
