/*
 * Keeps the enemy population topped up. While the count is 10 or fewer and spawn points are known,
 * Update calls Spawn every frame, and Spawn places networked enemies on unoccupied SafePoint
 * objects. GetSpawnLocation must be called first to collect those objects; until then nothing
 * spawns. InitializeEliteRand places one elite enemy on a given tile. numEnemies is raised here
 * and lowered by EnemyController.Destroy, so the counter, not the list, drives spawning.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public int numEnemies;
    public int maxEnemies;

    public List<GameObject> enemyNormPrefabs;
    public List<GameObject> enemyElitePrefabs;

    private GameObject[] safeLocs;
    private List<GameObject> enemies;

    private void Start()
    {
        numEnemies = 0;
        // This cap is checked inside Spawn; the threshold of 10 in Update is a separate limit.
        maxEnemies = 60;

        enemies = new List<GameObject>();
    }

    private void Update()
    {
        // Runs every frame while the count is at or under 10, so spawning repeats until the count
        // passes 10 or no free points remain.
        if (numEnemies <= 10)
        {
            if (safeLocs != null)
            {
                Spawn();
            }
        }
    }

    public void InitializeEliteRand(GameObject tile)
    {
        // Random.Range with int arguments excludes its upper bound, so the result is a valid index
        // into the list.
        int eliteNum = UnityEngine.Random.Range(0, enemyElitePrefabs.Count);

        // PhotonNetwork.Instantiate takes the prefab by name. The initial pose comes from index 0
        // of GetComponentsInChildren, which is the tile's own transform.
        GameObject newEnemy = PhotonNetwork.Instantiate(
                    enemyElitePrefabs[eliteNum].name, tile.GetComponentsInChildren<Transform>()[0].position,
                    tile.GetComponentsInChildren<Transform>()[0].rotation);

        // Index 1 of each array skips the object itself, so this is the first descendant of the
        // tile's first child in hierarchy order.
        Transform spawnPoint = tile.GetComponentsInChildren<Transform>()[1].gameObject.GetComponentsInChildren<Transform>()[1];

        newEnemy.transform.position = new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z);

        // Passes every transform under the tile so the orc can collect its StandPoint patrol
        // route; the elite prefab must carry OrcEnemyController.
        newEnemy.GetComponent<OrcEnemyController>().GetLocs(tile.GetComponentsInChildren<Transform>());

        newEnemy.transform.Rotate(new Vector3(0, 180, 0));

        enemies.Add(newEnemy);

        numEnemies++;
    }

    public void Spawn()
    {
        GameObject newEnemy;
    
        foreach (GameObject sp in safeLocs)
        {
            if (sp != null)
            {
                if (sp.activeInHierarchy)
                {
                    if (sp != null)
                    {
                        if (!sp.GetComponent<SafePointManager>().isOccupied)
                        {
                            // Coin flip: k is 0 or 1, so each free point gets an enemy with about
                            // even odds per call.
                            int k = UnityEngine.Random.Range(0, 2);
                            int prefabNum = UnityEngine.Random.Range(0, enemyNormPrefabs.Count);

                            if (k == 1)
                            {
                                GameObject parentTile = GetParentTile(sp);

                                if (parentTile != null)
                                {
                                    // Only the master client creates enemies; on other clients the
                                    // loop runs without effect.
                                    if (PhotonNetwork.IsMasterClient)
                                    {
                                        Transform child = parentTile.GetComponentsInChildren<Transform>()[0];

                                        newEnemy = PhotonNetwork.Instantiate(
                                            enemyNormPrefabs[prefabNum].name, child.position,
                                            child.rotation);

                                        newEnemy.transform.parent = parentTile.transform.parent;
                                        // The enemy is placed one unit above the point, parented
                                        // under the tile's parent, and turned by 0, 90, 180 or 270
                                        // degrees.
                                        newEnemy.transform.position = sp.transform.position + new Vector3(0, 1, 0);
                                        newEnemy.transform.Rotate(new Vector3(0, 90, 0) * UnityEngine.Random.Range(0, 4));
                                        enemies.Add(newEnemy);
                                        numEnemies++;

                                        // Prefab index 2 does not mark the point occupied, so that
                                        // point stays open for later spawns.
                                        if (prefabNum != 2)
                                        {
                                            sp.GetComponent<SafePointManager>().isOccupied = true;
                                            sp.GetComponent<SafePointManager>().enemy = newEnemy;
                                        }
                                    }
                                }
                            }

                            // Ends the loop once the cap is reached.
                            if (numEnemies >= maxEnemies)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void GetSpawnLocation()
    {
        safeLocs = GameObject.FindGameObjectsWithTag("SafePoint");
    }

    public List<GameObject> GetEnemies()
    {
        return enemies;
    }

    /// <summary>
    /// Climbs from the point's parent to the first ancestor tagged Tile, and returns null if no
    /// ancestor has that tag.
    /// </summary>
    private GameObject GetParentTile(GameObject sp)
    {
        Transform parent = sp.transform.parent;

        while (parent != null && !parent.CompareTag("Tile"))
        {
            parent = parent.transform.parent;
        }

        return parent == null ? null : parent.gameObject;
    }
}
