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
        // Reset to false on Start.
        multi = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
