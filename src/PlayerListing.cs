/*
 * One row in the room's player list: it keeps its Photon Player, which PlayerListingsMenu matches
 * rows by, and shows that player's nickname.
 */
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class PlayerListing : MonoBehaviour
{
        [SerializeField] private TextMeshProUGUI _text;

        public Player Player { get; private set; }
        
        public void SetPlayerInfo(Player player)
        {
                Player = player;
                _text.text = player.NickName;
        }
}
