/*
 * Lets a sprite be dragged: OnDrag starts following if followOnDrag is set, and Update moves it by
 * the mouse's world delta each frame until the left button is released.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SpriteDraggable : MonoBehaviour, IDragable, IInteractable
{
    bool follow;
    public bool followOnDrag = true;

    void Update()
    {
        if (follow)
        {
            transform.position += CommonReferences.instance.mouseWorldDelta;
            if (Mouse.current.leftButton.wasReleasedThisFrame)
                follow = false;
        }
    }

    public void OnDrag()
    {
        follow = followOnDrag;
    }

    public bool MouseUp()
    {
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }
}
