/*
 * Puts the player to sleep when the bed is clicked, or forces it when the clock reaches the
 * pass-out hour while the player is still up. The bed listens to every WorldTime tick, and a
 * forced sleep first moves the player onto the bed's tile. Both paths then go through Sleep. Sleep
 * fires OnPlayerSleep, jumps the clock to wakeHour and fires OnPlayerAwake. PassOut and Sleep
 * share the passingOut flag, so a forced sleep also fires OnWakeFromPassout.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's bed. A click sleeps until wakeHour (OnPlayerSleep, then the clock moves on, then
/// OnPlayerAwake). Still awake at passOutHour, the player passes out: is put in the bed and sleeps,
/// and OnWakeFromPassout follows the waking.
/// </summary>
public class Bed : MonoBehaviour, IInteractable, IHoverable
{
    private static Bed _instance;

    public static Bed instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Bed>();
            }

            return _instance;
        }
    }

    [SerializeField] int wakeHour = 8;
    /// <summary>
    /// Matched only at minute 0: with 3, a tick at 3:00 triggers it, while one at 3:10 does not.
    /// </summary>
    [SerializeField] int passOutHour = 3;

    /// <summary>
    /// Set by PassOut and cleared in Sleep just before OnWakeFromPassout, so that event runs after
    /// the OnPlayerAwake listeners.
    /// </summary>
    public bool passingOut;

    public Action OnPlayerSleep = delegate { };
    public Action OnPlayerAwake = delegate { };
    public Action OnWakeFromPassout = delegate { };

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void OnEnable()
    {
        // Subscribed on each enable and removed in OnDisable, so enable cycles never stack
        // handlers.
        WorldTime.instance.OnTickTime += CheckPassOut;
    }

    void OnDisable()
    {
        if (WorldTime.instance != null)
            WorldTime.instance.OnTickTime -= CheckPassOut;
    }

    void CheckPassOut()
    {
        GameDate now = WorldTime.instance.CurrentGameDate;
        if (now.hour == passOutHour && now.minute == 0)
            PassOut();
    }

    void PassOut()
    {
        passingOut = true;
        // Both the transform and the tile Location are set, so the player's position and its grid
        // tile agree before sleeping.
        PlayerController.instance.transform.position = transform.position;
        PlayerController.instance.Location = WorldGrid.GetTileLocation(transform.position);
        Sleep();
    }

    public void Sleep()
    {
        OnPlayerSleep();
        // OnPlayerSleep listeners see the time before the jump; OnPlayerAwake listeners see it at
        // wakeHour.
        WorldTime.instance.SkipToHour(wakeHour);
        OnPlayerAwake();

        if (passingOut)
        {
            passingOut = false;
            OnWakeFromPassout();
        }
    }

    public bool MouseUp()
    {
        Sleep();
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Sleep");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
    }
}
