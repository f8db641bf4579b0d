/*
 * On mouse release, sets the target object active or inactive as configured; both handlers report
 * the input as handled.
 */
using UnityEngine;

public class EnableOnInteract : MonoBehaviour, IInteractable
{
    public GameObject go;
    public bool enable;
    public bool MouseUp()
    {
        go.SetActive(enable);
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }
}
