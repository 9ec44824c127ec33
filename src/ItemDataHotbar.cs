/*
 * UI object for one hotbar stack. It keeps its own Item, shows that item's icon and count, and
 * updates the HotbarManager's lists when it is set or empties. hotbar and indexAtHotbar must be
 * assigned before SetItem, as HotbarSlot does right after creating it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemDataHotbar : MonoBehaviour
{
    public int indexAtHotbar;

    public int ItemCount
    {
        get
        {
            return Item.item_Count;
        }
        set
        {
            // Every count change refreshes the UI, and that refresh may destroy this object.
            Item.item_Count = value;
            UpdateUI();
        }
    }
    public int ItemID
    {
        get
        {
            return Item.item_Id;
        }
    }
    [SerializeField]
    private Item Item;
    public HotbarManager hotbar;
    [SerializeField]
    private Image item_Icon;
    [SerializeField]
    private TextMeshProUGUI item_Count;

    private void Awake()
    {
        item_Icon = GetComponentInChildren<Image>();
        item_Count = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void UpdateUI()
    {
        // At zero or below, the stack removes its item from the hotbar list, clears its owning
        // slot and destroys itself.
        if (ItemCount <= 0)
        {
            hotbar.hotbar.Remove(Item);
            hotbar.slots[indexAtHotbar].hasItem = false;
            hotbar.slots[indexAtHotbar].data = null;

            Destroy(this.gameObject);
            return;
        }

        // The icon is loaded from the Resources path stored in the item.
        item_Icon.sprite = Resources.Load<Sprite>(Item.item_Icon);
        item_Count.text = "" + ItemCount;
    }

    public void SetItem(Item item)
    {
        Item = new Item(item);
        hotbar.hotbar.Add(Item);
        UpdateUI();
    }
}
