/*
 * Trigger volume that moves a Player-tagged collider to 5 units above the nearest non-null tile in
 * the maze's TileList.
 */
using System;
using UnityEngine;

public class TeleportLayer : MonoBehaviour
{
    public MazeScript maze;

    GameObject[] tiles;

    private void Start()
    {
        tiles = maze.TileList;
    }

    private void OnTriggerEnter(Collider other)
    {
          // The tile list is read again on every entry, so tiles the maze replaced after Start are
          // still found.
          tiles = maze.TileList;
        
        
        
        if (other.tag.Equals("Player"))
        {
            // tiles[0] stays the destination if every entry is null.
            GameObject destinationTile = tiles[0];

            // Starts far above any real distance, so the first non-null tile always counts as
            // closer.
            float closest = Int32.MaxValue;
            PlayerCollision pc = other.gameObject.GetComponentInParent<PlayerCollision>();


            Vector3 playerPosition = other.gameObject.transform.position;
            for (int i = 0; i < tiles.Length; i++)
            {
                if( tiles[i]!=null)
                {
                    float distance = Vector3.Distance(playerPosition, tiles[i].transform.position);
                    // With <=, a later tile at an equal distance wins the tie.
                    bool isCloser = distance <= closest;
                    destinationTile = isCloser ? tiles[i] : destinationTile;
                    closest = isCloser ? distance : closest;
                }
            
            }

            Vector3 destination = destinationTile.transform.position;
            destination.y += 5;
            
            Debug.Log("PlayerPos:" + pc.player.transform.position);
            // Moves the object carrying PlayerCollision, which can be a parent of the collider
            // that entered.
            pc.transform.position = destination;
        }
    }
}
