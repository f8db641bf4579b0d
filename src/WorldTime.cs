using UnityEngine;

/// <summary>
/// Runs the game clock: advances CurrentGameDate one game minute at a time with the frame time
/// (stopped with Time.timeScale), firing OnTickTime each minute and OnNextDay at midnight.
/// </summary>
public class WorldTime : MonoBehaviour
{
    private static WorldTime _instance;

    public static WorldTime instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WorldTime>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Game seconds that pass per second of frame time: 60 makes a game minute last one second.
    /// </summary>
    [SerializeField] float gameSecondsPerSecond = 60f;
    [SerializeField] int nightStartHour = 20;
    [SerializeField] int morningHour = 6;
    [SerializeField] GameDate startDate;

    /// <summary>
    /// Game seconds since midnight of the current day.
    /// </summary>
    public float currentDayTimeSeconds;
    public bool isNight;
    /// <summary>
    /// True in the small hours, when the night still belongs to the day before.
    /// </summary>
    public bool nightNextDay;

    public System.Action OnTickTime = delegate { };
    public System.Action OnNextDay = delegate { };

    private GameDate currentGameDate;

    public GameDate CurrentGameDate
    {
        get => currentGameDate;
        set
        {
            currentGameDate = value;
            currentDayTimeSeconds = MinuteOfDay() * GameDate.SEC_IN_MIN;
            UpdateNight();
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        CurrentGameDate = startDate;
    }

    void Update()
    {
        currentDayTimeSeconds += Time.deltaTime * gameSecondsPerSecond;

        while (currentDayTimeSeconds >= (MinuteOfDay() + 1) * GameDate.SEC_IN_MIN)
        {
            currentGameDate = GameDate.MinToGameDate(currentGameDate.ToMinutes() + 1);
            UpdateNight();
            if (MinuteOfDay() == 0)
            {
                currentDayTimeSeconds -= GameDate.MIN_IN_DAY * GameDate.SEC_IN_MIN;
                OnNextDay();
            }
            OnTickTime();
        }
    }

    /// <summary>
    /// Jumps forward to the next time the clock shows hour:00 (sleeping), firing OnNextDay if
    /// midnight is passed and one OnTickTime.
    /// </summary>
    public void SkipToHour(int hour)
    {
        ulong now = currentGameDate.ToMinutes();
        ulong target = now - (ulong)MinuteOfDay() + (ulong)(hour * GameDate.MIN_IN_HOUR);
        if (target <= now) target += GameDate.MIN_IN_DAY;

        CurrentGameDate = GameDate.MinToGameDate(target);
        if (target / GameDate.MIN_IN_DAY > now / GameDate.MIN_IN_DAY) OnNextDay();
        OnTickTime();
    }

    int MinuteOfDay()
    {
        return currentGameDate.hour * GameDate.MIN_IN_HOUR + currentGameDate.minute;
    }

    void UpdateNight()
    {
        nightNextDay = currentGameDate.hour < morningHour;
        isNight = nightNextDay || currentGameDate.hour >= nightStartHour;
    }
}
