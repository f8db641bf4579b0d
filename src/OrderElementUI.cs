/*
 * Displays one slot's item as a clickable row with its name, adjusted buy price and a star marker,
 * and moves that item into or out of the basket through the OrderUI singleton. Awake subscribes
 * UpdateElement to the slot's add and remove events, so the row redraws whenever the slot's
 * contents change and hides itself once the slot holds nothing. A click either adds to or removes
 * from the basket, depending on basketItem, and then asks OrderUI to redraw.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class OrderElementUI : MonoBehaviour, IInteractable
{
    public SlotUI slotUI;
    public TextMeshPro itemName, copperText, silverText, goldText;
    public bool basketItem;
    [SerializeField] private GameObject star;

    private void Awake()
    {
        // slotUI and its Slot must already be assigned when Awake runs, because they are
        // dereferenced here.
        slotUI.Slot.OnItemAdded += UpdateElement;
        slotUI.Slot.OnItemRemoved += UpdateElement;
    }

    public bool MouseUp()
    {
        // Holding left Shift repeats the same add or remove ten times before the single redraw
        // below.
        if (Keyboard.current.leftShiftKey.isPressed)
        {
            for (int i = 0; i < 10; i++)
            {
                if (basketItem) OrderUI.instance.RemoveItemFromBasket(slotUI.Slot.itemInstance.GetItem());
                else
                {
                    OrderUI.instance.AddItemToBasket(slotUI.Slot.itemInstance.GetItem());
                    // Each added item moves the basket scroll index on by one, so a Shift-click
                    // moves it by ten.
                    OrderUI.instance.CurrentScrollIndexBasket++;
                }
            }
        }
        else if (basketItem)
        {
            OrderUI.instance.RemoveItemFromBasket(slotUI.Slot.itemInstance.GetItem());
        }
        else
        {
            OrderUI.instance.AddItemToBasket(slotUI.Slot.itemInstance.GetItem());
            OrderUI.instance.CurrentScrollIndexBasket++;
        }
        OrderUI.instance.UpdateOrderUI();
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }

    private void UpdateElement()
    {
        if (slotUI.Slot != null && slotUI.Slot.itemInstance != null)
        {
            itemName.text = slotUI.Slot.itemInstance.GetItem().GetName();
            // The base price is scaled by the buy-price talent modifier before it is split into
            // the three coin texts.
            Price price = slotUI.Slot.itemInstance.GetItem().price * TalentAdditions.instance.priceBuyModifier.mod;
            copperText.text = price.copper.ToString();
            silverText.text = price.silver.ToString();
            goldText.text = price.gold.ToString();
            // The star shows only when the item is an Ingredient that OrderUI's ingredients
            // collection contains.
            star.SetActive(slotUI.Slot.itemInstance.GetItem() is Ingredient && OrderUI.instance.ingredients.Contains((Ingredient) slotUI.Slot.itemInstance.GetItem()));
        }
        else
        {
            // With no slot or no item, the row switches itself off rather than showing stale text.
            gameObject.SetActive(false);
            return;
        }
    }
}
