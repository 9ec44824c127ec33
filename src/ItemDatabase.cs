using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide item table reached through a lazily found instance.
/// </summary>
public class ItemDatabase : MonoBehaviour
{

    public List<Item> allItems = new List<Item>();

    private static ItemDatabase _instance;

    public static ItemDatabase Instance { get 
        {
            if (_instance == null)
            {
                // Searched only on first access; the result is cached afterwards.
                _instance = FindObjectOfType<ItemDatabase>();
            }

            return _instance;
        } }


    // Start is called before the first frame update
    void Start()
    {
        // Entries are added in Start, so lookups made before Start runs find nothing.
        allItems.Add(new Item(0, "Icons/banana", "banana", "Banana", 1));
        allItems.Add(new Item(1, "Icons/eggs", "egg", "Egg", 1));
        allItems.Add(new Item(2, "Icons/energy-drink", "energy-drink", "EnergyDrink", 1));
        allItems.Add(new Item(3, "Icons/meat_6", "meat", "Meat", 1));
        allItems.Add(new Item(4, "Icons/mushroom", "mushroom", "Mushrooms", 1));
        allItems.Add(new Item(5, "Icons/Onion", "onion", "Onion", 1));

    }

    /// <summary>
    /// Returns a fresh copy so callers can change the count freely, or null for an unknown id.
    /// </summary>
    public Item GetItemByID(int id)
    {
        Item found = allItems.Find(item => item.item_Id == id);
        return found == null ? null : new Item(found);

        
    }
}
