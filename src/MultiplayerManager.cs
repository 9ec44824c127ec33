using UnityEngine;
using Photon.Pun;

/// <summary>
/// Lives on across scene loads to carry the multiplayer flag.
/// </summary>
public class MultiplayerManager : MonoBehaviour
{

    public bool multi;
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Each visit brings a new flag; the ones kept from earlier visits go.
        foreach (MultiplayerManager other in FindObjectsOfType<MultiplayerManager>())
            if (other != this) Destroy(other.gameObject);
        // Reset to false on Start.
        multi = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
