/*
 * Passive-bar counterpart of ItemData. It keeps its own copy of an Item, shows its sprite and
 * count, and records the copy in the PassiveManager's passive list. Setting ItemCount repaints,
 * and a count of zero or less removes the entry, clears slot indexAtPassive and destroys the icon.
 * It has no tooltip handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemDataPassive : MonoBehaviour
{

    public int indexAtPassive;

    [SerializeField]
    private Item Item;

    public PassiveManager passive;

    [SerializeField]
    private Image item_Icon;
    [SerializeField]
    private TextMeshProUGUI item_Count;


    public int ItemCount
    {
        get { return this.Item.item_Count; }
        set
        {
            this.Item.item_Count = value;
            UpdateUI();
        }
    }

    public int ItemID
    {
        get { return this.Item.item_Id; }

    }

    void Awake()
    {
        item_Icon = GetComponentInChildren<Image>();
        item_Count = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void UpdateUI()
    {

        if (ItemCount <= 0)
        {
            passive.passive.Remove(Item);
            passive.slots[indexAtPassive].hasItem = false;
            passive.slots[indexAtPassive].data = null;

            Destroy(gameObject);
            return;
        }

        item_Icon.sprite = Resources.Load<Sprite>(Item.item_Icon);
        item_Count.text = "" + ItemCount;
    }

    public void SetItem(Item item)
    {
        // The copy lets stacking change this count alone; passive must already be assigned, and
        // PassiveSlot does that first.
        this.Item = new Item(item);
        passive.passive.Add(this.Item);
        UpdateUI();
    }
}
