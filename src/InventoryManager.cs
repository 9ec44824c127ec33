/*
 * The player's inventory panel. Slots are generated on Start, and an input action shows or hides
 * the panel. pickUpItem and useItem look the item up in ItemDatabase and offer it to each slot in
 * turn until one takes the full amount. Tooltips are passed to a ToolTips component. Visibility is
 * handled through the CanvasGroup, so the panel stays active while hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class InventoryManager : MonoBehaviour
{
    public List<ItemSlot> slots = new List<ItemSlot>();
    public List<Item> inven = new List<Item>();

    public SlotGenerator slotGenerator;

    public Canvas canvas;

    public CanvasGroup canvasGroup;

    private bool displaying;

    private bool displayToolTips;

    public ToolTips toolTips;

    // Start is called before the first frame update
    void Start()
    {
        displaying = false;
        // Hidden at start: fully transparent and not catching clicks.
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        slotGenerator.GenerateSlot(slots);
        displayToolTips = false;
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Toggles visibility; the input callback fires for each phase of a press, and only the
    /// performed one toggles.
    /// </summary>
    public void onDisplayInventory(InputAction.CallbackContext context) 
    {
        // Started and canceled phases return here, so a single press toggles only once.
        if (!context.performed) return;
        if(displaying == false)
        {
            displaying = !displaying;
            canvasGroup.alpha= 1;
            canvasGroup.blocksRaycasts = true;
        }
        else
        {
            displaying = !displaying;
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;
        }
    }

    public void pickUpItem(int id)
    {
        Item item = ItemDatabase.Instance.GetItemByID(id);

        if(item == null)
        {
            return;
        }

        for(int i=0;i<slots.Count;i++)
        {
            // Each slot returns the count it did not take; a result of 0 means the item is stored
            // and ends the loop.
            item.item_Count = slots[i].SetItem(item,this);
            if(item.item_Count <=0)
            {
                break;
            }
        }
    }

    public void useItem(int id)
    {
        Item item = ItemDatabase.Instance.GetItemByID(id);

        if (item == null)
        {
            return;
        }

        for (int i = 0; i < slots.Count; i++)
        {
            // Same pattern as pickUpItem, with slots subtracting instead of adding.
            item.item_Count = slots[i].useItem(item);
            if (item.item_Count <= 0)
            {
                break;
            }
        }
    }

    public void ShowToolTip(string content)
    {
        toolTips.Show(content);
        displayToolTips = true;
    }

    public void HideToolTip()
    {
        toolTips.Hide();
        displayToolTips = false;
    }
}
