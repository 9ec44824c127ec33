/*
 * Creates slotCount inventory slots under this object, gives each an index counting up from 0, and
 * appends it to the caller's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotGenerator : MonoBehaviour
{

    public GameObject prefabSlot;
    public int slotCount;


    public void GenerateSlot(List<ItemSlot> slotList)
    {
        for(int i = 0; i < slotCount; i++)
        {
            ItemSlot slot =  Instantiate(prefabSlot, transform).GetComponent<ItemSlot>();
            slot.indexAtInven = i;
            slotList.Add(slot);
        }
    }

}
