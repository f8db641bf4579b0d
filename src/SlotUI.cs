/*
 * Draws one Slot as an icon with a stack count, a progress bar, ingredient marks and corner
 * initials, and turns pointer input into slot events. UpdateSlot is subscribed to the slot's
 * OnDirtied, so any change that sets isDirty redraws the view, and UpdateSlot clears the flag
 * again. The Slot setter, OnEnable, OnDisable and OnDestroy keep that subscription attached to the
 * current slot only. Left clicks go to this view's callback and then to the shared
 * CommonReferences handler. Drags go only to the shared handler, right clicks only to
 * OnSlotRightClick, and hover drives the shared ItemTooltip.
 */
using UnityEngine.Events;
using TMPro;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SlotUI : MonoBehaviour, IInteractable, ISelectable, IHoverable, IDragable
{

    /// <summary>
    /// Both callbacks start as no-op delegates, so they can be invoked without a null check.
    /// </summary>
    public Action<SlotUI> OnSlotLeftClick = (SlotUI a) => { };
    public Action<Slot> OnSlotRightClick = (Slot a) => { };

    [SerializeField] private Slot slot;
    public Slot Slot { 
        get 
        { 
            return slot; 
        } 
        set 
        {
            // The handler is detached from the old slot before the new one is attached, so a
            // replaced slot stops redrawing this view. The view is redrawn at once even when the
            // new value is null.
            if (slot != null) {
                slot.OnDirtied -= UpdateSlot;
            }
            slot = value;
            if (slot != null) {
                slot.OnDirtied += UpdateSlot;
            }
            UpdateSlot();
    } 
    }

    public TextMesh stackText;
    public Icon icon;
    private Color originalColor;

    private bool setUpDone = false;

    private void Awake()
    {
        // The guard stops the colour capture and the subscription through the setter from running
        // twice. The SaveUI subscription below runs on every Awake.
        if (!setUpDone)
        {
            setUpDone = true;
            originalColor = icon.GetComponent<SpriteRenderer>().color;
            Slot = slot;
        }


        // Redraws when a load starts fading out, so the view shows slot contents that the load
        // replaced.
        SaveUI.instance.OnLoadFadeOutStart += UpdateSlot;
    }
    [SerializeField] private ProgressBar progressBar;
    [SerializeField] private SpriteRenderer mod1;
    [SerializeField] private SpriteRenderer mod2;
    [SerializeField] private SpriteRenderer mod3;
    [SerializeField] private OutlinedText topRightText;
    public bool nonInteractable = false;
    /// <summary>
    /// Returns false when non-interactable, so nothing fires. Otherwise the view's own callback
    /// runs before the global CommonReferences notification.
    /// </summary>
    public virtual bool MouseUp()
    {
        if (nonInteractable == true)
        {
            return false;
        }
        OnSlotLeftClick(this);

        CommonReferences.instance.OnAnySlotLeftClick(Slot);
        return true;
    }
    public bool MouseHold()
    {
        // Return true to prevent other interactables being interacted with at the same time.
        return true;
    }

    /// <summary>
    /// Right-click selection passes the Slot rather than this view, and is blocked by the same
    /// non-interactable flag.
    /// </summary>
    public virtual bool Select()
    {
        if (nonInteractable == true)
        {
            return false;
        }
        OnSlotRightClick(Slot);
        return true;
    }
    public bool Deselect()
    {
        return true;
    }

    /// <summary>
    /// Returns true only when there is an item to show. Hover is not blocked by nonInteractable.
    /// </summary>
    public bool OnHover()
    {
        if (Slot != null && Slot.itemInstance != null && Slot.itemInstance.GetItem() != null)
        {

            ItemTooltip.instance.Visible = true;
            ItemTooltip.instance.ItemInstance = Slot.itemInstance;
            return true;
        }

        return false;
    }

    public void OffHover() 
    {
        ItemTooltip.instance.Visible = false;
    }
    public void OnDrag()
    {
        if (nonInteractable == true)
        {
            return;
        }
        // A drag notifies only the global handler and never OnSlotLeftClick.
        CommonReferences.instance.OnAnySlotDragged(Slot);
    }

    public bool InteractSelected()
    {
        return false;
    }

    /// <summary>
    /// Every overlay is hidden first, so overlays from an item drawn earlier never linger. The
    /// branches below then switch back on only what the current item needs.
    /// </summary>
    private void UpdateSlot()
    {
        if (progressBar != null) {
            progressBar.gameObject.SetActive(false);
        }
        mod1.gameObject.SetActive(false);
        mod2.gameObject.SetActive(false);
        mod3.gameObject.SetActive(false);
        if (topRightText != null) {
            topRightText.gameObject.SetActive(false);
        }
        if (slot != null) {
            // Clearing isDirty does not raise OnDirtied, so the redraw cannot call itself again.
            // The slot is then ready to signal its next change.
            slot.isDirty = false;
        }
        

        if (slot == null || slot.itemInstance == null || slot.itemInstance.GetItem() == null)
        {
            if (icon.gameObject.activeSelf != false)
                icon.gameObject.SetActive(false);

            if (stackText.gameObject.activeSelf != false)
                stackText.gameObject.SetActive(false);
            return;
        }
        else
        {
            if(icon.gameObject.activeSelf != true)
                icon.gameObject.SetActive(true);

            icon.ItemInstance = slot.itemInstance;

            if (stackText != null && stackText.gameObject != null)
            {
                // The count is written every time but shown only above 1, so single items show no
                // number.
                stackText.gameObject.SetActive(slot.Stack > 1);
                stackText.text = slot.Stack.ToString();
            }

            KegInstance kegInstance;
            if ((kegInstance = (slot.itemInstance as KegInstance)) != null ) {
                Keg keg = (slot.itemInstance.GetItem() as Keg);
                if (progressBar != null) {
                    progressBar.gameObject.SetActive(true);
                    // The fill is the fraction of beers left. For example, 3 left in a keg of 12
                    // gives 0.25.
                    progressBar.Progress = (float)kegInstance.beersLeft / (float)keg.maxBeers;
                }
                // Shows the first two characters of the keg's name in the corner, except for the
                // keg with id 84.
                if (topRightText != null && keg.id != 84)
                {
                    topRightText.gameObject.SetActive(true);
                    char firstChar = keg.GetName().ToCharArray().ArrayGetValue(0);
                    char secondChar = keg.GetName().ToCharArray().ArrayGetValue(1);
                    topRightText.Text = firstChar.ToString() + secondChar.ToString();
                }
            }

            IModifiable modifiable;
            // Items that carry ingredients show up to three of them on mod1 to mod3.
            if ((modifiable = (slot.itemInstance as IModifiable)) != null) {
                SetMods(modifiable);
            }

            SeedInstance seedInstance;
            // Runs after SetMods, so a seed's harvested-item icon takes over mod3 from any third
            // ingredient.
            if ((seedInstance = (slot.itemInstance as SeedInstance)) != null) {
                Seed seed = (slot.itemInstance.GetItem() as Seed);
                mod3.gameObject.SetActive(true);
                mod3.sprite = seed.crop.harvestedItems[0].item.icon;
            }

            BeerInstance beerInstance;
            if ((beerInstance = (slot.itemInstance as BeerInstance)) != null)
            {
                // The null-conditional chain means a beer with no source keg or no name leaves the
                // corner text hidden.
                string kegInitials = beerInstance?.kegSource?.GetItem()?.GetName();
                if (!string.IsNullOrEmpty(kegInitials) && topRightText != null)
                {
                    topRightText.gameObject.SetActive(true);
                    char firstChar = kegInitials.ToCharArray().ArrayGetValue(0);
                    char secondChar = kegInitials.ToCharArray().ArrayGetValue(1);
                    topRightText.Text = firstChar.ToString() + secondChar.ToString();
                }
                // Beer shows its source keg's ingredients, when it has one.
                if (beerInstance.kegSource != null) SetMods(beerInstance.kegSource);
            }
        }
        
    }

    /// <summary>
    /// Only the first three ingredients are drawn. Slots for ingredients beyond the list's count
    /// stay hidden from the reset in UpdateSlot.
    /// </summary>
    private void SetMods(IModifiable modifiable)
    {
        if (modifiable.Ingredients != null)
        {
            List<Ingredient> ingredients = modifiable.Ingredients.ToList();
            int length = modifiable.Ingredients.Count;

            if (length >= 1)
            {
                mod1.gameObject.SetActive(true);
                mod1.sprite = ingredients[0].icon;
            }
            if (length >= 2)
            {
                mod2.gameObject.SetActive(true);
                mod2.sprite = ingredients[1].icon;
            }
            if (length >= 3)
            {
                mod3.gameObject.SetActive(true);
                mod3.sprite = ingredients[2].icon;
            }
        }
    }

    /// <summary>
    /// Re-subscribes when enabled, matching the removal in OnDisable; the Slot setter may already
    /// have subscribed, so that handler is removed first.
    /// </summary>
    private void OnEnable()
    {
        if (slot != null) {
            slot.OnDirtied -= UpdateSlot;
            slot.OnDirtied += UpdateSlot;
        }
    }

    private void OnDisable()
    {
        // The tooltip is hidden on disable, so a view that disappears while hovered does not leave
        // it showing.
        if (ItemTooltip.instance != null)
        {
            ItemTooltip.instance.Visible = false;
        }
        if (slot != null) {
            slot.OnDirtied -= UpdateSlot;
        }
         
    }
    private void OnDestroy()
    {
        // Both subscriptions are removed, so a destroyed view is not called by a slot or by SaveUI
        // that outlives it.
        if (slot != null) {
            slot.OnDirtied -= UpdateSlot;
        }
        if (SaveUI.instance != null) {
            SaveUI.instance.OnLoadFadeOutStart -= UpdateSlot;
        }
    }
    /// <summary>
    /// Lets subclasses raise the left-click callback directly, skipping both the nonInteractable
    /// check and the global CommonReferences notification.
    /// </summary>
    protected void CallOnSlotLeftClick() {
        OnSlotLeftClick(this);
    }
}
