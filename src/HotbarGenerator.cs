/*
 * Instantiates slotCount slot prefabs under this object, numbers each one by its position and
 * appends it to the given list; the list must start empty for those numbers to match list
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotbarGenerator : MonoBehaviour
{
    public GameObject prefabSlot;
    public int slotCount;

    public void GenerateSlot(List<HotbarSlot> hotBarList)
    {
        for(int i = 0; i < slotCount; i++)
        {
            HotbarSlot slotSpawned = Instantiate(prefabSlot, transform).GetComponent<HotbarSlot>();
            slotSpawned.indexAtHotbar = i;
            hotBarList.Add(slotSpawned);
        }
    }

}
