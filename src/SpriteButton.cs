/*
 * Clickable sprite that sends each interaction to both a UnityEvent and a plain Action. It can
 * repeat while the button is held and can show a localised tooltip on hover.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SpriteButton : MonoBehaviour, IInteractable, IHoverable
{
    public UnityEvent OnInteract;
    public bool displayToolTip;
    float nextScrollTime;
    public bool multiclick;
    public Action OnInteractAction = () => { };

    public void ClearListeners()
    {
        OnInteract.RemoveAllListeners();
        // Resetting to an empty lambda instead of null keeps the OnInteractAction.Invoke calls
        // below valid, since they have no null check.
        OnInteractAction = () => { };
    }

    public bool MouseHold()
    {
        if (!multiclick)
            return true;
        if (Time.time >= nextScrollTime)
        {
            // With multiclick on, holding fires both callbacks at most once every 0.1 seconds;
            // with it off, the hold returns true and fires nothing.
            nextScrollTime = Time.time + 0.1f;
            OnInteract?.Invoke();
            OnInteractAction.Invoke();
        }
        return false;
    }

    public virtual bool MouseUp()
    {
        OnInteract?.Invoke();
        OnInteractAction.Invoke();
        Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f, 1f);
        return true;
    }

    public bool OnHover()
    {
        if (!displayToolTip)
            return false;
        ItemTooltip.instance.Visible = true;
        TooltipInfo tooltipInfo = new TooltipInfo();
        // The tooltip title is the localised string keyed by the GameObject's name, and the body
        // is left empty.
        tooltipInfo.toolTipTitle = LocalisationSystem.instance.GetString(gameObject.name);
        tooltipInfo.mainBody = "";
        ItemTooltip.instance.FillTooltipInfo(tooltipInfo);
        return true;
    }

    public void OffHover()
    {
        if (!displayToolTip)
            return;
        ItemTooltip.instance.Visible = false;
    }
}
