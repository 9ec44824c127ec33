/*
 * One inventory cell. It creates an ItemData icon the first time something is put in, and after
 * that it only stacks items with the same id. SetItem and useItem return how many units they could
 * not handle, so a caller can walk the slots until the remainder is zero.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{

    [SerializeField]
    public int indexAtInven;
    [SerializeField]
    public bool hasItem;
    public GameObject dataPrefab;
    public ItemData data;


    public int SetItem(Item item, InventoryManager invent)
    {

        if(hasItem == false)
        {

            CreateDataInstance(invent);
            data.SetItem(item);
            hasItem = true;
            return 0;
        }
        else
        {
            // For example, a slot holding 2 eggs that gets 1 egg ends with 3 and returns 0;
            // offered 1 banana, it returns 1 for the next slot.
            if (data.ItemID == item.item_Id)
            {
                data.ItemCount += item.item_Count;

                return 0;
                
            }
            else
                return item.item_Count;
        }
        
    }

    public int useItem(Item item)
    {

        if (data.ItemID == item.item_Id)
        {
            // If this brings the count to zero, ItemData clears this slot and destroys its icon.
            data.ItemCount -= item.item_Count;

            return 0;
        }
        else
            return item.item_Count;

    }


    private void CreateDataInstance(InventoryManager inven)
    {
        // The index and manager are set before SetItem runs, because ItemData.SetItem writes to
        // the manager's list.
        data = Instantiate(dataPrefab, transform).GetComponent<ItemData>();
        data.indexAtSlot = indexAtInven;
        data.invenInstance = inven;

    }
}
