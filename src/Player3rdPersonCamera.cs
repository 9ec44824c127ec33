using Photon.Pun;
using Photon.Pun.UtilityScripts;
using System;
using UnityEngine;

using Cinemachine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(CinemachineFreeLook))]
public class Player3rdPersonCamera : MonoBehaviourPun {
    [Range(0f, 0.1f)] public float cameraSpeed = 0.05f;
    public bool InvertY;

    CinemachineFreeLook playerCamera;    
    // Start is called before the first frame update
    void Start()
    {
        playerCamera = GetComponent<CinemachineFreeLook>();

        // Don't manipulate camera if it doesn't belong to player
        if (!photonView.IsMine && PhotonNetwork.IsConnected)
        {
            // Other players' copies disable their FreeLook camera, so only the local one drives
            // the view.
            playerCamera.gameObject.SetActive(false);
            return;
        }
        cameraSpeed = PlayerPrefs.GetFloat("Sensitivity");
        // GetFloat returns 0 for a missing key, so an unsaved sensitivity falls back to 0.8.
        if (cameraSpeed == 0)
        {
            cameraSpeed = 0.8f;
        }
        InvertY = PlayerPrefs.GetInt("Inverted") == 1;
    }

    public void OnLook(InputAction.CallbackContext context)
    {
        // Don't manipulate camera if it doesn't belong to player
        if (!photonView.IsMine && PhotonNetwork.IsConnected) return;

        //Grab movement vector from player input.
        Vector2 cameraRot =  context.ReadValue<Vector2>().normalized;
        cameraRot.y = InvertY ? -cameraRot.y : cameraRot.y;
        // Input is normalized, so only its direction counts. X is scaled by 180 since the FreeLook
        // X axis is in degrees while Y spans 0 to 1. For example, speed 0.8 at 60 fps moves X
        // about 2.4 degrees per call.
        cameraRot.x = cameraRot.x*180;

        playerCamera.m_XAxis.Value += cameraRot.x * cameraSpeed * Time.deltaTime;
        playerCamera.m_YAxis.Value += cameraRot.y * cameraSpeed * Time.deltaTime;

    }
}
