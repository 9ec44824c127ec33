/*
 * Runs the player's hotbar. Picked-up items go into the first slot that accepts them, and the
 * use-item input spends the item in slot 0 and applies its effect. A banana (id 0) doubles damage
 * for 5 seconds, an egg (id 1) grants invulnerability for 5 seconds, and a drink (id 2) heals 25.
 * Update runs the two timers independently. hasItem, set on pickup and cleared on use, is the flag
 * that gates pickups by players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class HotbarManager : MonoBehaviour
{
    public List<GameObject> particles;
    public List<HotbarSlot> slots = new List<HotbarSlot>();
    public List<Item> hotbar = new List<Item>();
    public bool hasItem;
    public InventoryManager inventory;
    public HotbarGenerator hotbarGenerator;

    public HealthSystem health;

    public CharacterStatsMonoBehaviour stats;
    public GameObject character;
    public DamageSystem damage;
    private float powerDamage;
    private bool isBanana;
    private bool isEgg;
    /// <summary>
    /// Timers of the banana and egg effects, kept apart so both can run together.
    /// </summary>
    public float time;
    public float eggTime;
    // Start is called before the first frame update
    void Start()
    {
        hotbarGenerator.GenerateSlot(slots);
        damage = GetComponentInParent<DamageSystem>();
        // Assumes this object sits two levels below the character root.
        character = transform.parent.parent.gameObject;
        stats = character.GetComponentInChildren<CharacterStatsMonoBehaviour>();
    }
    private void Update()
    {
        // While the boost is active, damage is set to the boosted value every frame.
        if(isBanana){
            if (time < 5f)
            {
                time += Time.deltaTime;
                stats.Damage = powerDamage;
            }
            else
            {
                // Halving the boosted value restores the original: 20 goes back to 10.
                stats.Damage = powerDamage / 2;
                time = 0;
                isBanana = false;
                // Removes the character's ParticleSystem component when an effect ends.
                Destroy(character.GetComponent<ParticleSystem>());
            }
        }

        if (isEgg)
        {
            if (eggTime < 5f)
            {
                eggTime += Time.deltaTime;
                // Invulnerability is set every frame for the 5 seconds.
                damage.isInvul = true;
            }
            else
            {
                eggTime = 0;
                isEgg = false;
                damage.isInvul = false;
                Destroy(character.GetComponent<ParticleSystem>());
            }
        }
    }

    public void pickUpItem(int id)
    {
        Item item = ItemDatabase.Instance.GetItemByID(id);

        if (item == null)
        {
            return;
        }

        for (int i = 0; i < slots.Count; i++)
        {
            // Each slot returns the count it did not take. An empty slot, or a slot holding the
            // same id, takes everything and returns 0, which ends the loop.
            item.item_Count = slots[i].SetItem(item,this);
            if (item.item_Count <= 0)
            {
                break;
            }
        }

        // Set even when no slot accepted the item.
        hasItem = true;
    }

    //Use Item
    public void OnUseItemOne(InputAction.CallbackContext context)
    {
        // Only slot 0 is read, so items in other slots cannot be spent through this input.
        if (!slots[0].hasItem)
        {
            return;
        }

        int id = slots[0].data.ItemID;

        Item item = ItemDatabase.Instance.GetItemByID(id);

        //Delete from inventory
        inventory.useItem(id);

        for (int i = 0; i < slots.Count; i++)
        {
            // Subtracts the item's count from the first slot holding this id; when the stack
            // reaches zero, its data object clears the slot and destroys itself.
            item.item_Count = slots[i].useItem(item);
            if (item.item_Count <= 0)
            {
                break;
            }
        }

        // Cleared even if other slots still hold items.
        hasItem = false;

        //Implements items utili
        if (id == 0)
        {
            useBanana(id);
        }
        else if (id == 1)
        {
            useEgg(id);
        }
        else if (id == 2)
        {
            useDrink(id);
        }
        
    }

    //id 0
    public void useBanana(int num)
    {

        // Doubles the damage at the moment of use: 10 becomes 20, and back to 10 after 5 seconds.
        // A banana used while one runs keeps the boost of the first.
        if (!isBanana) powerDamage = stats.Damage * 2f;
        // time is not reset here, so a second banana does not extend the effect past 5 seconds
        // from the first.
        isBanana = true;
        StartCoroutine(ActiveParticle(num));
    }

    //id 1
    public void useEgg(int num)
    {
        // eggTime is not reset either, so a second egg does not extend the invulnerability.
        isEgg = true;
        StartCoroutine(ActiveParticle(num));
    }

    //id 2
    public void useDrink(int num)
    {
        // Heal clamps the result at max health.
        health.Heal(25);
        StartCoroutine(ActiveParticle(num));
    }

    private IEnumerator ActiveParticle(int item)
    {
        // Shows the particle object at the item id's index for 1.5 seconds.
        particles[item].SetActive(true);
        yield return new WaitForSeconds(1.5f);
        particles[item].SetActive(false);
    }
}
