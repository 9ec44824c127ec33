/*
 * Spawns one randomly chosen pickup prefab on a given tile per call and keeps every spawned object
 * in a list that getItems returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{

    public int numItems;
    public List<GameObject> itemPrefabs;

    public float floatingOffset;

    List<GameObject> items;


    // Start is called before the first frame update
    void Start()
    {
        // Start must run before InitializeRand, which adds to this list.
        items = new List<GameObject>();
    }

    public void InitializeRand(GameObject tile)
    {

        int rand_item = Random.Range(0, itemPrefabs.Count);
        // Element 0 of GetComponentsInChildren is the tile's own transform, so the item becomes a
        // child of the tile; element 1 is the first child, whose height plus floatingOffset sets
        // the item's y.
        GameObject newItem = Instantiate(itemPrefabs[rand_item], tile.GetComponentsInChildren<Transform>()[0]);
        newItem.transform.position = new Vector3(newItem.transform.position.x, tile.GetComponentsInChildren<Transform>()[1].position.y + floatingOffset, newItem.transform.position.z);
        // Random.Range with ints excludes 4, so the turn is 0, 90, 180 or 270 degrees.
        newItem.transform.Rotate(new Vector3(0, 90, 0) * Random.Range(0, 4));
        items.Add(newItem);

    }

    public List<GameObject> getItems()
    {

        return items;
    }
}
