using UnityEngine;

/// <summary>
/// A guest bed in a rented room. A guest leaves it unmade; a click makes it again.
/// </summary>
public class NPCBed : MonoBehaviour, IInteractable
{
    public System.Action OnBedMade = delegate { };
    public System.Action OnBedUnmade = delegate { };

    bool bedMade = true;
    public bool BedMade
    {
        get => bedMade;
        set
        {
            if (value == bedMade) return;
            bedMade = value;

            if (bedMade) OnBedMade();
            else OnBedUnmade();
        }
    }

    public bool MouseUp()
    {
        if (BedMade) return false;

        BedMade = true;
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }
}
