/*
 * A hotbar slot that holds one item type. SetItem fills an empty slot by spawning a data object,
 * or stacks onto a matching id, and returns the count it did not take so the caller can try the
 * next slot. useItem subtracts from a matching stack in the same way.
 */
using UnityEngine;

public class HotbarSlot : MonoBehaviour
{
    public int indexAtHotbar;
    public bool hasItem;
    public GameObject dataPrefab;
    public ItemDataHotbar data;
    public int SetItem(Item item,HotbarManager hotbar)
    {
        // An empty slot accepts the item whatever its id.
        if (!hasItem)
        {
            CreateDataInstance(hotbar);
            data.SetItem(item);
            hasItem = true;
            return 0;
        }
        else
        {
            if (data.ItemID == item.item_Id)
            {
                data.ItemCount += item.item_Count;
                return 0;
            }
            else
            {
                // A different id means nothing is taken, and the full count passes on to the next
                // slot.
                return item.item_Count;
            }
        }
    }

    public int useItem(Item item)
    {
        if (data.ItemID == item.item_Id)
        {
            // The ItemCount setter refreshes the UI, which clears this slot once the stack reaches
            // zero.
            data.ItemCount -= item.item_Count;
            return 0;
        }
        else
        {
            return item.item_Count;
        }
    }

    private void CreateDataInstance(HotbarManager hotbar)
    {
        data = Instantiate(dataPrefab, transform).GetComponent<ItemDataHotbar>();
        data.hotbar = hotbar;
        data.indexAtHotbar = indexAtHotbar;
    }
}
