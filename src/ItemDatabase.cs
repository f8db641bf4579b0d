/*
 * Stores item assets; AddItem gives the item the current nextID, advances the counter, and appends
 * the item by rebuilding the array.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDatabase : ScriptableObject 
{
    public Item[] items;
    public int nextID;

    public int AddItem(Item item)
    {
        item.id = nextID++;
        List<Item> itemList = new List<Item>(items);
        itemList.Add(item);
        items = itemList.ToArray();
        return item.id;
    }
}
