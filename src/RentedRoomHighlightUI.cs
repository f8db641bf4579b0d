/*
 * Shows a coloured overlay over one rented room and lets the player toggle it as a selection.
 * OnEnable reads the linked room's state and fixes whether it can be selected, along with its
 * colour. MouseUp shows why a room is refused, or flips Selected. Listeners learn of each change
 * through OnSelectionChanged.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class RentedRoomHighlightUI : MonoBehaviour, IInteractable
{
    [HideInInspector]
    public RentedRoom room;
    [SerializeField]
    private int roomNumber;
    [SerializeField]
    private SpriteRenderer highlight;

    public System.Action<RentedRoomHighlightUI, bool> OnSelectionChanged = delegate { };
    private bool isSelectable = false;
    private bool selected;
    public bool Selected
    {
        get
        {
            return selected;
        }

        // Selecting succeeds only when the overlay was selectable at enable time. Deselecting
        // always clears the flag and notifies listeners. It hides the highlight only for
        // selectable overlays, so an unselectable overlay keeps its status colour.
        set
        {
            if (value == selected)
                return;

            if (value)
            {
                if (isSelectable)
                {
                    selected = value;
                    highlight.enabled = true;
                    highlight.color = new Color(1, 1, 1, 0.25f);
                    OnSelectionChanged(this, true);
                }
            }
            else
            {
                selected = value;
                if (isSelectable)
                {
                    highlight.enabled = false;
                }
                OnSelectionChanged(this, false);
            }
        }
    }

    /// <summary>
    /// roomNumber is 1-based, so room 1 maps to index 0. A value of 0 or less leaves room as
    /// already assigned.
    /// </summary>
    private void Awake()
    {
        if (roomNumber > 0)
            room = RentingRoomsManager.instance.rentedRooms[roomNumber - 1];

        highlight.enabled = false;
    }

    private void OnEnable()
    {
        // Evaluated only on enable, so the overlay shows the room state from the moment the
        // overlay opened.
        isSelectable = room != null && room.Vacant && room.isValid && room.contentLock == null;
        highlight.enabled = false;
        if (!isSelectable)
        {
            highlight.enabled = true;
            if (room != null)
            {
                if (room.contentLock != null)
                {
                    highlight.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
                }
                else if (room.isValid == false)
                {
                    // Multiplying scales alpha too, giving (0.75, 0, 0, 0.75).
                    highlight.color = Color.red * 0.75f;
                }
                else if (room.Vacant == false)
                {
                    highlight.color = Color.green * 0.75f;
                }
                else
                {
                    highlight.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
                }
            }
            else
            {
                highlight.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
            }
        }

        // Clears any earlier selection. This does nothing when already false, because the setter
        // returns early.
        Selected = false;
    }

    /// <summary>
    /// The refusal checks run in order: locked, occupied, then missing items. The method returns
    /// true only when the selection was toggled.
    /// </summary>
    public bool MouseUp()
    {
        // An overlay with no room is refused like a locked room.
        if (room == null || room.contentLock != null)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Room unavailable"));
            return false;
        }

        if (!room.Vacant)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Room occupied"));
            return false;
        }
        else if (!room.isValid)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Room missing required items"));
            return false;
        }

        Selected = !Selected;

        return true;
    }

    public bool MouseHold()
    {
        return false;
    }
}
