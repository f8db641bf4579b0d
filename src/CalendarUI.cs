/*
 * Fills the calendar window only when it is opened, so its texts are a snapshot of that moment.
 * FillCalendar turns each day slot's index into an absolute day number. It then shows every tavern
 * event whose date falls on that day, and marks today. Trend lines appear only once the reputation
 * milestone reaches the trends unlock.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Calendar window: the current season's days with today marked and each day's events, and the
/// current and next trends once trends are unlocked.
/// </summary>
public class CalendarUI : UISoloWindow
{
    private static CalendarUI _instance;

    public static CalendarUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CalendarUI>();
            }

            return _instance;
        }
    }

    [SerializeField] TextMeshPro seasonText;
    /// <summary>
    /// One text per day of a season.
    /// </summary>
    [SerializeField] TextMeshPro[] dayTexts;
    [SerializeField] TextMeshPro trendsText;

    protected override void Awake()
    {
        base.Awake();
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    protected override void OpenUI()
    {
        // Returning early while open means a second open request does not refresh the texts.
        if (open) return;

        FillCalendar();
        base.OpenUI();
    }

    void FillCalendar()
    {
        GameDate today = WorldTime.instance.CurrentGameDate;
        // The stored year is zero-based, so year 0 is shown as "Year 1".
        seasonText.text = LocalisationSystem.instance.GetString(today.season.ToString()) + ", " + LocalisationSystem.instance.GetString("Year") + " " + (today.year + 1);

        // Absolute day of the season's first day: with TotalDays 45 and dayOfSeason 17 it is 28,
        // so slot i = 3 lists the events of day 31.
        ulong seasonStart = today.TotalDays() - (ulong)today.dayOfSeason;
        for (int i = 0; i < dayTexts.Length; i++)
        {
            string text = (i + 1).ToString();
            if (i == today.dayOfSeason) text = "<color=#A45D20>" + text + "</color>";

            // Every event on that day is appended on its own line; the whole event list is scanned
            // once per day slot.
            foreach (var tavernEvent in TavernEventManager.instance.tavernEvents.Where(e => e.eventDate.TotalDays() == seasonStart + (ulong)i))
                text += "\n" + LocalisationSystem.instance.GetString(tavernEvent.eventDescription);

            dayTexts[i].text = text;
        }

        trendsText.text = TavernReputation.instance.Milestone >= RepUnlocksManager.instance.repUnlockTrends.repNumber
            ? TrendText("Current trends", Trends.instance.current) + "\n" + TrendText("Next trends", Trends.instance.next)
            : "";
    }

    string TrendText(string title, Trend trend)
    {
        // Null trend entries are dropped, and the rest are listed as food, then drink, then
        // ingredients.
        IEnumerable<Item> items = trend.foodTends.Concat(trend.drinkTrends).Concat(trend.ingredientsTrends).Where(i => i != null);
        return LocalisationSystem.instance.GetString(title) + ": " + string.Join(", ", items.Select(i => i.GetName()));
    }
}
