/*
 * Handles a key that a player drops. The DropKey RPC spawns a copy of the key just above the given
 * point and takes one key from the player's count. While a drop is active, Update adds frame time
 * to a timer. After keyRespawningTime seconds the pedestal key is shown again and the dropped copy
 * is hidden.
 */
using UnityEngine;
using Photon.Pun;

public class KeyManager : MonoBehaviourPun
{
    private bool first = true;

    public GameObject key;

    public float keyRespawningTime;

    public PlayerCollision playerCol;

    public GameObject eachKey;

    private GameObject pedestalKey;

    private float timer = 0f;

    private bool dropped = false;

    [PunRPC]
    public void DropKey(Vector3 pos)
    {

        // A player with no keys drops nothing.
        if (playerCol.keyCount > 0)
        {
            // A key still waiting from an earlier drop goes back first, so each drop gets its timer.
            if (dropped) ResetKeyAtPedestal();

            Vector3 keypos = new Vector3(pos.x, pos.y + 1f, pos.z);

            // eachKey only ever refers to the most recent drop.
            eachKey = Instantiate(key, keypos, key.transform.rotation);

            playerCol.keyCount--;
            playerCol.SetKeyCount(playerCol.keyCount);

            dropped = true;
            
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (dropped == true)
        {
            StartTimer();

            if (timer > keyRespawningTime)
            {
                ResetKeyAtPedestal();
            }
        }
    }

    public void setPedestalKey(GameObject pedestalKey)
    {
        // Only the first pedestal passed in is kept; later calls are ignored.
        if(first == true)
        {
            this.pedestalKey = pedestalKey;

            first = false;
        }
    }

    private void StartTimer()
    {
        timer += Time.deltaTime;
    }

    public void ResetKeyAtPedestal()
    {
        pedestalKey.SetActive(true);

        eachKey.SetActive(false);

        // Clearing the timer and the flag here lets the next drop count from zero.
        timer = 0;

        dropped = false;
    }
}
