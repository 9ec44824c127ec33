/*
 * One passive-bar cell that mirrors ItemSlot: it makes an ItemDataPassive icon on first use,
 * stacks matching ids after that, and returns the count it could not place.
 */
using UnityEngine;

public class PassiveSlot : MonoBehaviour
{

    [SerializeField]
    public int indexAtPassive;
    [SerializeField]
    public bool hasItem;
    public GameObject dataPrefab;
    public ItemDataPassive data;


    public int SetItem(Item item, PassiveManager passive)
    {

        if (hasItem == false)
        {

            CreateDataInstance(passive);
            data.SetItem(item);
            hasItem = true;
            return 0;
        }
        else
        {
            // A different id is refused whole, so the caller moves on to the next slot.
            if (data.ItemID == item.item_Id)
            {
                data.ItemCount += item.item_Count;

                return 0;

            }
            else
                return item.item_Count;
        }

    }

    

    private void CreateDataInstance(PassiveManager passive)
    {
        data = Instantiate(dataPrefab, transform).GetComponent<ItemDataPassive>();
        // Both fields are set before SetItem, which writes into passive's list.
        data.passive = passive;
        data.indexAtPassive = indexAtPassive;

    }
}
