/*
 * Clickable door that toggles between open and closed, swapping which child objects are shown and
 * resizing its selection collider to match. A locked door ignores every change to Open and keeps
 * its current look. When knock is set, the next click plays a knock sound and raises OnKnock
 * instead of toggling, and that click clears the flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Door : MonoBehaviour, IInteractable, IHoverable
{
    public bool locked;

    Vector2 openOffset = new Vector2(-0.3372037f, 0.640209f);
    Vector2 openSize = new Vector2(0.2055926f, 1.280518f);
    Vector2 closedOffset = new Vector2(0f, 0.640209f);
    Vector2 closedSize = new Vector2(0.88f, 1.280518f);

    public bool knock;

    [SerializeField] List<GameObject> openGameObjects, closedGameObjects;
    [SerializeField] GameObject doorBlocker;

    [SerializeField] bool open;

    public bool Open
    {
        get { return open; }
        set
        {
            // Locked doors reject the change silently, so callers such as the rent-room state
            // cannot open them.
            if (locked) return;

            if(open != value)
            {
                open = value;

                SetOpen();
            }
        }
    }

    BoxCollider2D selectionBox;

    private void Awake()
    {
        selectionBox = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        // Applies the serialized open value once, so the scene starts with objects and collider
        // matching it.
        SetOpen();
    }

    void SetOpen()
    {
        if (locked) return;

        foreach (var item in openGameObjects) item.SetActive(Open);

        foreach (var item in closedGameObjects) item.SetActive(!Open);

        selectionBox.offset = open ? openOffset : closedOffset;
        selectionBox.size = open ? openSize : closedSize;
    }

    public void BlockDoor()
    {
        // Activates a separate blocker object and leaves the door's open state untouched.
        doorBlocker.SetActive(true);
    }

    public void UnblockDoor()
    {
        doorBlocker.SetActive(false);
    }

    public bool MouseUp()
    {
        if (knock)
        {
            knock = false;

            Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.doorKnock));

            OnKnock();
        }
        else
        {
            bool previousValue = Open;
            // Sound plays only if the state actually changed, so clicking a locked door is silent.
            Open = !Open;

            if (previousValue != Open)
            {
                if (Open) Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.openDoor));
                else Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.closeDoor));
            }
        }

        return true;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        string text;
        // Knock takes priority over Locked, which takes priority over the Open/Close prompt.
        if (knock) text = LocalisationSystem.instance.GetString("Knock");
        else if (locked) text = LocalisationSystem.instance.GetString("Locked");
        else text = Open ? LocalisationSystem.instance.GetString("Close") : LocalisationSystem.instance.GetString("Open");
        MouseContext.instance.LeftMouseText = text;
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);

        return true;
    }

    public Action OnKnock = delegate { };

    public void OffHover()
    {
        
    }
}
