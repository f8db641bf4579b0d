/*
 * Spawns a pickup object in the world: both SpawnDroppedItem overloads call CreateDroppedItem,
 * which instantiates the shared prefab, pushes it with an impulse and names it. They then attach
 * an item instance, and Start later shows that item's icon.
 */
using System;
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    public ItemInstance itemInstance;
    public int amount;
    public SpriteRenderer spriteRenderer; // Drag the SpriteRenderer here in the Inspector

    public float pickUpTime;

    [SerializeField]
    private GameObject trigger;
    void Start()
    {
        // Set the sprite of the GameObject to the item's icon
        spriteRenderer.sprite = itemInstance.GetItem().icon;
    }

    public static string droppedName = "DroppedItem";
    public static DroppedItem SpawnDroppedItem(Vector3 pos, Item item, int amount, Vector3 forceVector)
    {
        // Amount is clamped to at least one, so 0 or -3 becomes 1 while 5 stays 5.
        DroppedItem droppedItem = CreateDroppedItem(pos, Math.Max(1, amount), forceVector);
        droppedItem.itemInstance = item.CreateItemInstance();
        return droppedItem;
    }

    public static DroppedItem SpawnDroppedItem(Vector3 pos, ItemInstance item, int amount, Vector3 forceVector)
    {
        DroppedItem droppedItem = CreateDroppedItem(pos, Math.Max(1, amount), forceVector);
        droppedItem.itemInstance = item;
        return droppedItem;
    }

    private static DroppedItem CreateDroppedItem(Vector3 pos, int amount, Vector3 forceVector)
    {
        GameObject prefab = CommonReferences.instance.droppedItemPrefab;
        GameObject go = Instantiate(prefab, pos, Quaternion.identity);
        DroppedItem di = go.GetComponent<DroppedItem>();
        // The force is scaled tenfold as an impulse, so a forceVector of (1, 0) gives an impulse
        // of (10, 0).
        di.GetComponent<Rigidbody2D>().AddForce(forceVector * 10, ForceMode2D.Impulse);
        di.amount = amount;
        di.gameObject.name = droppedName;
        di.trigger.gameObject.name = droppedName;
        return di;
    }
}
