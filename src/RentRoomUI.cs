using TMPro;
using UnityEngine;

/// <summary>
/// Window for a customer's room request: shows the offer, lets the player haggle once (the
/// request's haggleChance decides whether the offer rises or falls by haggleAmount) and pick a
/// vacant valid room among the highlights. Renting takes the payment into Money and sends the
/// customer to the room.
/// </summary>
public class RentRoomUI : UISoloWindow
{
    private static RentRoomUI _instance;

    public static RentRoomUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RentRoomUI>();
            }

            return _instance;
        }
    }

    [SerializeField] RentedRoomHighlightUI[] roomHighlights;
    [SerializeField] TextMeshPro offerText;
    [SerializeField] SpriteButton rentButton;
    [SerializeField] SpriteButton haggleButton;
    [SerializeField] float haggleAmount = 0.2f;

    private RoomRequest roomRequest;
    private RentedRoomHighlightUI selectedRoom;
    private bool haggled;

    protected override void Awake()
    {
        base.Awake();
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        foreach (var highlight in roomHighlights)
            highlight.OnSelectionChanged += SelectionChanged;

        rentButton.OnInteractAction += RentRoom;
        haggleButton.OnInteractAction += Haggle;
    }

    /// <summary>
    /// Opens the window for this request (a click on a customer asking for a room).
    /// </summary>
    public void OpenForRequest(RoomRequest request)
    {
        roomRequest = request;
        haggled = false;
        selectedRoom = null;
        offerText.text = roomRequest.offer.ToString();
        Open = true;
    }

    void SelectionChanged(RentedRoomHighlightUI highlight, bool selected)
    {
        if (selected)
        {
            RentedRoomHighlightUI previous = selectedRoom;
            selectedRoom = highlight;
            if (previous != null && previous != highlight) previous.Selected = false;
        }
        else if (selectedRoom == highlight)
        {
            selectedRoom = null;
        }
    }

    void Haggle()
    {
        if (haggled) return;

        haggled = true;
        bool success = Random.Range(0f, 1f) < roomRequest.haggleChance;
        roomRequest.offer = roomRequest.offer * (success ? 1 + haggleAmount : 1 - haggleAmount);
        offerText.text = roomRequest.offer.ToString();
    }

    void RentRoom()
    {
        if (roomRequest == null || selectedRoom == null) return;

        Customer customer = roomRequest.customer;
        Price offer = roomRequest.offer;
        // The rent is taken once the guest has a path to the room; a blocked guest leaves unpaid.
        customer.GetComponent<NPC>().FindPath(selectedRoom.room.customerEnterLocation.position, (path, found) =>
        {
            if (!found) return;
            Money.instance.balance.AddPrice(offer);
            Money.instance.SpawnMoneyText(offer, customer.transform.position + Vector3.up);
        });

        customer.rentedRoom = selectedRoom.room;
        customer.stateMachine.SetTrigger("RentRoom");

        roomRequest = null;
        Open = false;
    }
}
