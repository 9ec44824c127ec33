/*
 * Switches between the HUD and this pause menu by swapping their CanvasGroup alpha and raycast
 * blocking, and shows the cursor only while paused. Time is frozen only in Photon offline mode.
 * Resuming always restores normal time, and quitting leaves the Photon room.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.InputSystem;

public class PauseScreen : MonoBehaviourPunCallbacks
{

    public CanvasGroup hud;
    private CanvasGroup canvasGroup;

    public void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        Cursor.visible = false;
    }
    
    public void OnPause(InputAction.CallbackContext context)
    {
        
        hud.alpha = 0;
        hud.blocksRaycasts = false;

        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;

        // Outside offline mode the game keeps running while the menu is open.
        if (PhotonNetwork.OfflineMode && PhotonNetwork.IsConnected)
        {
            Time.timeScale = 0;

        }
        Cursor.visible = true;
    }

    public void ResumeGame()
    {
        hud.alpha = 1;
        hud.blocksRaycasts = true;

        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;

        // This is reset even when OnPause left the time scale untouched.
        Time.timeScale = 1;
        Cursor.visible = false;
    }

    public void QuitGame()
    {
        
        PhotonNetwork.LeaveRoom();
        
        
    }
}
