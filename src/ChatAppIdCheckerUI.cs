/*
 * Runs in the editor as well as in play mode. Each frame it shows a red warning in Description
 * while the Photon Chat AppId in the server settings is empty, and clears the text otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;


[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;

    public void Update()
    {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else if (this.Description != null)
        {
            this.Description.text = string.Empty;
        }
    }
}
