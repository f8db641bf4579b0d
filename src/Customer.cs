using UnityEngine;

/// <summary>
/// A tavern guest, next to its NPC. Its Animator (stateMachine) runs the Customer*State
/// behaviours, which read and write the data here. Clicking the customer serves what it asks
/// for from the bar, or opens the room window for a room request.
/// </summary>
public class Customer : MonoBehaviour, IInteractable
{
    public CustomerState customerState;
    public CustomerType customerType;
    public CustomerPreference preference;

    public ItemBubble bubbleWant;
    public CharacterAnimation characterAnimation;
    public CustomerSpeech customerSpeech;
    public Animator stateMachine;
    public RentedRoom rentedRoom;

    public ItemInstance currentItem;
    public float finishEatTime;
    /// <summary>
    /// Seconds at the bar or waiting for a spot before reputation starts to drain.
    /// </summary>
    public float maxWait = 30f;

    [SerializeField] SpriteRenderer heldItemRenderer;
    [SerializeField] RepText repTextPrefab;

    /// <summary>
    /// Reputation a served order adds, plus qualityReputation for each quality step.
    /// </summary>
    [SerializeField] float serveReputation = 10f;
    [SerializeField] float qualityReputation = 2f;

    /// <summary>
    /// From the second beer on, each beer may make the customer rowdy; while rowdy and eating,
    /// every nuisanceCheckTime seconds it may turn into a nuisance.
    /// </summary>
    [SerializeField] float rowdyChance = 0.25f;
    [SerializeField] float nuisanceChance = 0.2f;
    [SerializeField] float nuisanceCheckTime = 10f;

    NPC npc;
    bool holdsSeat;
    int beersDrunk;
    float nextNuisanceCheck;

    public float ReputationGain { get; set; }

    MoodState currentMoodState = MoodState.Neutral;
    public MoodState CurrentMoodState
    {
        get => currentMoodState;
        set
        {
            if (value == currentMoodState) return;
            currentMoodState = value;

            if (currentMoodState == MoodState.Rowdy)
            {
                nextNuisanceCheck = Time.time + nuisanceCheckTime;
                CommonReferences.instance.OnCustomerBecomeRowdy();
            }
        }
    }

    CustomerRequest currentRequest;
    public CustomerRequest CurrentRequest
    {
        get => currentRequest;
        set
        {
            currentRequest = value;
            if (currentRequest is ItemRequest itemRequest)
                CommonReferences.instance.OnAnyCustomerRequestItem(itemRequest.itemInstance);
        }
    }

    void Awake()
    {
        npc = GetComponent<NPC>();
        characterAnimation = GetComponent<CharacterAnimation>();
        customerSpeech = GetComponent<CustomerSpeech>();
        stateMachine = GetComponent<Animator>();
        bubbleWant.gameObject.SetActive(false);
        heldItemRenderer.gameObject.SetActive(false);
    }

    void Update()
    {
        if (currentMoodState == MoodState.Rowdy && customerState == CustomerState.EatingAtTable && Time.time >= nextNuisanceCheck)
        {
            nextNuisanceCheck = Time.time + nuisanceCheckTime;
            if (Random.Range(0f, 1f) < nuisanceChance)
            {
                stateMachine.SetTrigger("Nuisance");
                CommonReferences.instance.OnCustomerBecomeNuisance();
            }
        }
    }

    void OnDestroy()
    {
        ReleaseSeat();
    }

    public void OnSeatFound()
    {
        holdsSeat = true;
        NPCRoadManager.instance.customersWaitingSeat.Remove(this);
    }

    public void OnSeatNotFound()
    {
        NPCRoadManager.instance.customersWaitingSeat.Remove(this);
    }

    /// <summary>
    /// Serves the current item request. With no item given (the player, or a barworker serving
    /// anything but a poured beer) the requested item is taken from the bar: a beer from a tap,
    /// anything else from the bar's container. The customer pays the item's price and heads to
    /// its seat.
    /// </summary>
    public bool ServeCustomer(ItemInstance itemInstance, bool byPlayer)
    {
        if (customerState != CustomerState.WaitingAtBar || !(CurrentRequest is ItemRequest request))
            return false;

        ItemInstance served = itemInstance != null && itemInstance.GetItem() != null ? itemInstance : TakeFromBar(request.itemInstance);
        if (served == null)
        {
            if (byPlayer)
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Not in stock"));
            return false;
        }

        currentItem = served;
        heldItemRenderer.sprite = served.GetItem().sprite;
        heldItemRenderer.gameObject.SetActive(true);

        Price price = served.GetItem().price;
        Money.instance.balance.AddPrice(price);
        Money.instance.SpawnMoneyText(price, transform.position + Vector3.up);

        ReputationGain += serveReputation + (int)served.quality * qualityReputation;

        if (served is BeerInstance)
        {
            beersDrunk++;
            if (beersDrunk >= 2 && Random.Range(0f, 1f) < rowdyChance)
                CurrentMoodState = MoodState.Rowdy;
        }

        CurrentRequest = null;
        BarManager.instance.waitingAtBar.Remove(npc);
        stateMachine.SetTrigger("HeadToSeat");
        CommonReferences.instance.OnAnyCustomerServeItem(served);
        return true;
    }

    ItemInstance TakeFromBar(ItemInstance wanted)
    {
        if (wanted is BeerInstance beer)
        {
            BeerTap tap = BarManager.instance.GetBeerTapWithBeer(beer);
            if (tap != null)
            {
                ItemInstance poured = tap.GetBeer();
                if (poured != null) return poured;
            }
        }

        foreach (Slot slot in BarManager.instance.GetComponent<Container>().slots)
        {
            if (!slot.IsSlotEmpty() && slot.ContainsItemInstance(wanted))
            {
                ItemInstance taken = slot.itemInstance.GetItem().CopyItemInstance(slot.itemInstance);
                slot.RemoveItem();
                return taken;
            }
        }

        return null;
    }

    public void RemoveHeldItem()
    {
        currentItem = null;
        heldItemRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// A nuisance is thrown out: it leaves at once.
    /// </summary>
    public void KickOut()
    {
        stateMachine.SetTrigger("Leave");
    }

    /// <summary>
    /// Called when it leaves after finishing its meal (not sent away or kicked out); raises
    /// OnImportantGuestLeaveWillingly for an important guest.
    /// </summary>
    public void LeaveWillingly()
    {
        if (customerType == CustomerType.ImportantGuest)
            CommonReferences.instance.OnImportantGuestLeaveWillingly();
    }

    /// <summary>
    /// On the way out: gives up the seat and the bar, drops the request and what it holds.
    /// </summary>
    public void CustomerLeave()
    {
        ReleaseSeat();
        BarManager.instance.waitingAtBar.Remove(npc);
        CurrentRequest = null;
        bubbleWant.gameObject.SetActive(false);
        RemoveHeldItem();
    }

    void ReleaseSeat()
    {
        if (holdsSeat && npc.seat != null)
            npc.seat.GetUp();
        holdsSeat = false;
    }

    public void SpawnRepText(int rep)
    {
        RepText repText = Instantiate(repTextPrefab, transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
        repText.RepChange = rep;
    }

    public bool MouseUp()
    {
        if (CurrentRequest is RoomRequest roomRequest)
        {
            RentRoomUI.instance.OpenForRequest(roomRequest);
            return true;
        }

        return ServeCustomer(null, true);
    }

    public bool MouseHold()
    {
        return false;
    }
}
