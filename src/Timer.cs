using UnityEngine;

/// <summary>
/// Counts down to a GameDate on the game clock; fires OnTimerFinished on the first tick at or past
/// it.
/// </summary>
public class Timer : MonoBehaviour
{
    /// <summary>
    /// Game minute the timer was started at, so a load can rebuild the finish date.
    /// </summary>
    public ulong dateStartedMin;

    public System.Action OnTimerFinished = delegate { };

    private GameDate dateFinished;
    private bool running;

    /// <summary>
    /// Setting it starts the timer now.
    /// </summary>
    public GameDate DateFinished
    {
        get => dateFinished;
        set
        {
            dateFinished = value;
            dateStartedMin = WorldTime.instance.CurrentGameDate.ToMinutes();
            running = true;
        }
    }

    public void LoadTimer(GameDate dateFinished, ulong dateStartedMin)
    {
        this.dateFinished = dateFinished;
        this.dateStartedMin = dateStartedMin;
        running = true;
        CheckTimer();
    }

    public void EndTimer()
    {
        running = false;
    }

    void CheckTimer()
    {
        if (running && WorldTime.instance.CurrentGameDate >= dateFinished)
        {
            running = false;
            OnTimerFinished();
        }
    }

    void OnEnable()
    {
        WorldTime.instance.OnTickTime += CheckTimer;
    }

    void OnDisable()
    {
        if (WorldTime.instance != null)
            WorldTime.instance.OnTickTime -= CheckTimer;
    }
}
