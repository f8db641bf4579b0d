using UnityEngine;
using System.Collections.Generic;

public class ItemDatabase : ScriptableObject 
{
    public Item[] items;
    public int nextID;

    /// <summary>
    /// Gives the item the next free id; the array is rebuilt, so items must not be null.
    /// </summary>
    public int AddItem(Item item)
    {
        item.id = nextID++;
        List<Item> itemsx = new List<Item>(items);
        itemsx.Add(item);
        items = itemsx.ToArray();
        return item.id;
    }
}
