/*
 * Creates slotCount passive slots under this object, numbers each by its position and appends it
 * to the list the caller passes in.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveGenerator : MonoBehaviour
{

    public GameObject prefabSlot;
    public int slotCount;


    public void GenerateSlot(List<PassiveSlot> passiveList)
    {
        for (int i = 0; i < slotCount; i++)
        {
            PassiveSlot slot = Instantiate(prefabSlot, transform).GetComponent<PassiveSlot>();
            slot.indexAtPassive = i;
            passiveList.Add(slot);
        }
    }

}
