using UnityEngine;

/// <summary>
/// A tap on the bar holding one keg; each pour takes a beer from the keg and an empty keg leaves
/// the slot. Its keg slot is shown through the ItemContainer on the same object.
/// </summary>
[RequireComponent(typeof(ItemContainer))]
public class BeerTap : MonoBehaviour
{
    public int id;
    public Slot kegSlot;

    [SerializeField] Beer beer;
    [SerializeField] SlotUI kegSlotUI;

    void Awake()
    {
        kegSlot.Start();
    }

    void Start()
    {
        kegSlotUI.Slot = kegSlot;
        GetComponent<ItemContainer>().OnClosed += () => CommonReferences.instance.OnAnyTapClosed();
    }

    /// <summary>
    /// The beer this tap would pour now, or null without a keg with beers left.
    /// </summary>
    public BeerInstance AvailableBeer()
    {
        if (kegSlot.itemInstance is KegInstance keg && keg.beersLeft > 0)
            return new BeerInstance(beer, keg);

        return null;
    }

    public ItemInstance GetBeer()
    {
        BeerInstance poured = AvailableBeer();
        if (poured == null) return null;

        poured.kegSource.beersLeft--;
        if (poured.kegSource.beersLeft <= 0)
            kegSlot.RemoveItem();

        kegSlot.isDirty = true;
        return poured;
    }
}
