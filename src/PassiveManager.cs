/*
 * Owns the passive bar for one character. Start builds its slots and finds the character's stats
 * two levels up the hierarchy. pickUpItem copies the item from ItemDatabase and lets each slot in
 * turn take it or pass the leftover on. It then adds a stat bonus for meat, mushroom or onion ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveManager : MonoBehaviour
{
    public List<PassiveSlot> slots = new List<PassiveSlot>();

    public PassiveGenerator passiveGenerator;

    public List<Item> passive = new List<Item>();

    public CharacterStatsMonoBehaviour stats;

    public GameObject character;

    // Start is called before the first frame update
    void Start()
    {
        passiveGenerator.GenerateSlot(slots);
        // This expects the object to sit two levels below the character root.
        character = transform.parent.parent.gameObject;
        stats = character.GetComponentInChildren<CharacterStatsMonoBehaviour>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void pickUpItem(int id)
    {
        // GetItemByID returns null for an unknown id.
        Item newItem = ItemDatabase.Instance.GetItemByID(id);


        if (newItem == null)
            return;

            for (int i = 0; i < slots.Count; i++)
            {

                // Each slot returns what it couldn't place; a free or matching slot returns 0,
                // which ends the loop.
                newItem.item_Count = slots[i].SetItem(newItem,this);

                if (newItem.item_Count <= 0)
                    break;

            }

        // Bonuses apply on every pickup, so three meats add 15 Hp; in ItemDatabase, ids 3, 4 and 5
        // are meat, mushroom and onion.
        if(id == 3)
        {
            hasmeat();
        }
        if(id == 4)
        {
            hasmushroom();
        }
        if(id == 5)
        {
            hasonion();
        }


    }

    public void hasmeat()
    {
        stats.Hp = stats.Hp + 5f;
    }

    public void hasmushroom()
    {
        stats.MovementSpeed = stats.MovementSpeed + 0.25f;
    }

    public void hasonion()
    {
        stats.Damage = stats.Damage + 3f;
    }
}
