/*
 * Plain data record for one inventory entry: id, icon resource path, name, tag and stack count.
 */
using UnityEngine;

public class Item 
{

    public int item_Id;
    public string item_Icon;
    public string item_Name;
    public string item_Tag;
    public int item_Count;

    public Item() {
        // -1 marks an empty item; the other fields stay null or zero.
        item_Id = -1;

    }

    public Item(int item_Id, string item_Icon, string item_Name, string item_Tag, int item_Count)
    {

        this.item_Id = item_Id;
        this.item_Icon = item_Icon;
        this.item_Name = item_Name;
        this.item_Tag = item_Tag;
        this.item_Count = item_Count;
    }

    /// <summary>
    /// Slots use this copy, so changing one stack's count leaves the database entry and the
    /// caller's object alone.
    /// </summary>
    public Item(Item item) {
        this.item_Id = item.item_Id;
        this.item_Icon = item.item_Icon;
        this.item_Name = item.item_Name;
        this.item_Tag = item.item_Tag;
        this.item_Count = item.item_Count;
    }
}
