/*
 * Drives one inventory icon. It holds its own copy of an Item, keeps the sprite and count text in
 * step with it, and mirrors it into the InventoryManager's list and slot table. Setting ItemCount
 * always repaints, and a count of zero or less removes the entry, frees the slot and destroys the
 * icon. Pointer enter and exit show and hide the manager's tooltip with the item's tag.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;


public class ItemData : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public int indexAtSlot;

    [SerializeField]
    private Item Item;

    public InventoryManager invenInstance;

    [SerializeField]
    private Image item_Icon;
    [SerializeField]
    private TextMeshProUGUI item_Count;


    public int ItemCount {
        get { return this.Item.item_Count; }
        set {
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
        // GetComponentInChildren also searches this object itself, so the first Image and text
        // found are used.
        item_Icon = GetComponentInChildren<Image>();
        item_Count = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void UpdateUI()
    {

        // ItemCount's setter runs this, so using up a stack empties the slot and frees it for a
        // new item.
        if (ItemCount<=0)
        {
            invenInstance.inven.Remove(Item);
            invenInstance.slots[indexAtSlot].hasItem = false;
            invenInstance.slots[indexAtSlot].data = null;
            
            Destroy(gameObject);
            return;
        }

        // item_Icon is a Resources path; for example, Icons/banana loads the sprite from
        // Resources/Icons/banana.
        item_Icon.sprite = Resources.Load<Sprite>(Item.item_Icon);
        item_Count.text = "" + ItemCount;
    }

    public void SetItem(Item item)
    {
        // invenInstance must be set before this call, and ItemSlot sets it when it creates the
        // icon.
        this.Item = new Item(item);
        invenInstance.inven.Add(this.Item);
        UpdateUI();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string text = Item.item_Tag;
        invenInstance.ShowToolTip(text);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        invenInstance.HideToolTip();
    }
}
