/*
 * Counts the items an enemy holds by item id, starting at zero for ids 0 through 5; picking up
 * adds one, and using removes one but never goes below zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyInventory : MonoBehaviour
{
    private Dictionary<int, int> inventory;

    private void Start()
    {
        inventory = new Dictionary<int, int>();
        inventory.Add(0, 0);
        inventory.Add(1, 0);
        inventory.Add(2, 0);
        inventory.Add(3, 0);
        inventory.Add(4, 0);
        inventory.Add(5, 0);
    }
    private void Update()
    {

    }

    public void pickUpItem(int Id)
    {
        // Only ids 0–5 exist as keys; the dictionary indexer throws for any other id.
        inventory[Id] = inventory[Id] + 1;
    }

    public void useItem(int Id)
    {
        if(inventory[Id] == 0)
        {
            return;
        }
        inventory[Id] = inventory[Id] - 1;
    }
}
