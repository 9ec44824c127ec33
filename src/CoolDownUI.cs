using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class CoolDownUI : MonoBehaviourPun
{
    private Text text;

    public void Start()
    {
        // When online, displays belonging to other players are hidden. Offline, every display
        // stays active.
        if (!photonView.IsMine && PhotonNetwork.IsConnected)
        {
            this.gameObject.SetActive(false);
            return;
        }

        text = GetComponent<Text>();
        UpdateCooldown(0);
    }

    public void UpdateCooldown(float cooldown)
    {
        // A display hidden on another player's copy never starts, so it finds its text here.
        if (text == null) text = GetComponent<Text>();
        // Shows at most one decimal: 2.46 becomes "2.5" and 3 becomes "3".
        text.text = string.Format("{0:0.#}", cooldown);
    }
}
