/*
 * Relays scroll requests to UnityEvents assigned in the Inspector. The null-conditional calls skip
 * events that are not assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScrollArea : MonoBehaviour
{
    public UnityEvent OnScrollUp;
    public UnityEvent OnScrollDown;

    public void ScrollUp()
    {
        OnScrollUp?.Invoke();
    }
    public void ScrollDown()
    {
        OnScrollDown?.Invoke();
    }
}
