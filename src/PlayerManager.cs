/*
 * On Awake, this records the local player in a static field and activates the child chosen by the
 * owner's actor number. It keeps the object across scene loads and strips remote players of their
 * audio listener and UI canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;


public class PlayerManager : MonoBehaviourPunCallbacks
{
    [Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
    public static GameObject LocalPlayerInstance;
    void Awake()
    {
        if(photonView.IsMine){
            LocalPlayerInstance = this.gameObject;
        }
        // classDict must already hold the owner's actor number, or the lookup throws.
        transform.Find(classDict[photonView.OwnerActorNr]).gameObject.SetActive(true);
        DontDestroyOnLoad(this.gameObject);
        GameObject ui_canvas = transform.Find("Canvas").gameObject;

        if(!photonView.IsMine && PhotonNetwork.IsConnected){
            Destroy(GetComponent<AudioListener>());
            ui_canvas.SetActive(false);
        }
    }

    public static Dictionary<int, string> classDict = new Dictionary<int, string>(){};

}
