/*
 * Exercises the world clock: the year rollover at midnight, sleeping and passing out, calendar
 * events and the important guest they bring, trend swaps, and GameDate arithmetic. Start begins a
 * game, keeps WorldTime.instance in the static time field, and counts OnNextDay calls in days. The
 * counter is reset first, so each test sees only its own day changes. Sleep clicks the bed, and
 * this is how the tests move to the next morning. The last test uses GameDate values alone and
 * starts no game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;

/// <summary>
/// J17 time: the game clock, days and nights, sleeping, the calendar, tavern events and trends.
/// </summary>
public class TimeTests
{
    static WorldTime time;
    static int days;

    static void Start()
    {
        Play.Start(tutorials: false);
        time = WorldTime.instance;
        days = 0;
        time.OnNextDay += () => days++;
    }

    static void Sleep()
    {
        Vector3 bed = Host.Scene.Bed.transform.position;
        Play.Input($"move {bed.x} {bed.y}", "click");
    }

    [Fact]
    public void TheLastNightOfTheYearEndsAtMidnightAndSleepingSkipsToTheMorning()
    {
        Start();
        Assert.Equal((Day.Mon, 8, false), (time.CurrentGameDate.day, time.CurrentGameDate.hour, time.isNight));
        int sleeps = 0, awakes = 0;
        Bed.instance.OnPlayerSleep += () => sleeps++;
        Bed.instance.OnPlayerAwake += () => awakes++;

        // Four seasons × DAY_IN_SEASON × MIN_IN_DAY minus one minute is the year's last minute:
        // day 27 of winter (days of a season count from 0), at 23:59 and at night.
        time.CurrentGameDate = GameDate.MinToGameDate(4 * GameDate.DAY_IN_SEASON * GameDate.MIN_IN_DAY - 1);
        Assert.Equal((Season.Winter, 27, 23, 59, true, false), (time.CurrentGameDate.season, time.CurrentGameDate.dayOfSeason,
            time.CurrentGameDate.hour, time.CurrentGameDate.minute, time.isNight, time.nightNextDay));
        // Two seconds of play cross midnight. That gives exactly one day change and lands on year
        // 1, spring, day 0, Monday, hour 0, still at night.
        Play.Wait(2);
        GameDate date = time.CurrentGameDate;
        Assert.Equal(1, days);
        Assert.Equal((1, Season.Spring, 0, Day.Mon, 0), (date.year, date.season, date.dayOfSeason, date.day, date.hour));
        Assert.True(time.isNight && time.nightNextDay);
        // The night light's colour is kept so it can be compared after waking.
        Color night = Object.FindObjectOfType<Light2D>().color;
        Assert.True(night.r < 0.3f);

        Sleep();
        // Sleeping after midnight wakes the player at 8:00 on the same day, so days stays 1. Sleep
        // and wake each fire once.
        Assert.Equal((1, 1, 0, Day.Mon, 8, 1), (sleeps, awakes, time.CurrentGameDate.dayOfSeason, time.CurrentGameDate.day, time.CurrentGameDate.hour, days));
        Assert.False(time.isNight);
        Play.Wait(0.1f);
        Assert.True(Object.FindObjectOfType<Light2D>().color.r > night.r);

        // sleeping in the evening passes midnight: the next day's morning
        Sleep();
        Assert.Equal((2, 1, Day.Tue, 8, 0), (days, time.CurrentGameDate.dayOfSeason, time.CurrentGameDate.day, time.CurrentGameDate.hour, time.CurrentGameDate.minute));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void StayingUpUntilThreeThePlayerPassesOutInBed()
    {
        Start();
        int passOuts = 0;
        Bed.instance.OnWakeFromPassout += () => passOuts++;
        bool movedWhilePassingOut = false;
        PlayerController.instance.OnLocationChanged += l => movedWhilePassingOut = Bed.instance.passingOut;
        // From 2:59, two seconds reach 3:00. The player passes out and wakes at 8 on the same day
        // with no day change, and movedWhilePassingOut shows the move to the bed happened during
        // the pass-out.
        time.CurrentGameDate = new GameDate { hour = 2, minute = 59 };
        Play.Wait(2);
        Assert.Equal((1, 0, 0, 8), (passOuts, days, time.CurrentGameDate.dayOfSeason, time.CurrentGameDate.hour));
        Assert.False(Bed.instance.passingOut);
        Assert.Equal(Host.Scene.Bed.transform.position, PlayerController.instance.transform.position);
        Assert.Equal((Locations.Bedroom, true), (PlayerController.instance.Location, movedWhilePassingOut));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnEventForTodaySpawnsItsImportantGuestOnceTheTavernOpens()
    {
        Start();
        int added = 0, guests = 0;
        TavernEventManager.instance.OnEventAdded += e => added++;
        CommonReferences.instance.OnGuestSpawn += () => guests++;
        // The event is dated at the current date, so it counts as today. The calendar shows day
        // index 2 as 3.
        time.CurrentGameDate = new GameDate { hour = 10, dayOfSeason = 2, day = Day.Wed };
        TavernEventManager.instance.AddEvent(new TavernEvent(EventType.ImportantGuest, time.CurrentGameDate, "Important guest"));
        Assert.Equal(1, added);

        Play.Input("key c");
        Assert.True(CalendarUI.instance.Open);
        string[] texts = CalendarUI.instance.GetComponentsInChildren<TMPro.TextMeshPro>().Select(t => t.text).ToArray();
        Assert.Contains("Spring, Year 1", texts);
        Assert.Contains("<color=#A45D20>3</color>\nImportant guest", texts);
        Play.Input("key c");

        // No guest appears while the tavern is closed. After opening, exactly one important guest
        // spawns within half a second, and a second CheckTodaysEvents call spawns no other.
        Play.Wait(1);
        Assert.Equal(0, guests);
        Play.Input("key o");
        Assert.True(TavernManager.instance.Open);
        Play.Wait(0.5f);
        Assert.Equal(1, guests);
        Customer guest = Assert.Single(Object.FindObjectsOfType<Customer>(), c => c.customerType == CustomerType.ImportantGuest);
        TavernEventManager.instance.CheckTodaysEvents();
        Assert.Equal(1, guests);

        // the guest quest, linked from the reputation quest, counts the guest leaving after the meal
        // (as CustomerEatingAtTableState does)
        int completed = 0;
        QuestManager.instance.AddQuest(Host.Assets.RepQuest);
        // Raising reputation by 350 makes the guest quest active, so its completion handler can be
        // attached before the guest leaves.
        TavernReputation.instance.ChangeReputation(350);
        QuestManager.instance.GetActiveQuest(Host.Assets.GuestQuest).OnQuestComplete += q => completed++;
        guest.LeaveWillingly();
        Assert.Equal(1, completed);

        // the next day the past event is dropped
        Sleep();
        // After the next morning, no stored event is dated before today.
        Assert.DoesNotContain(TavernEventManager.instance.tavernEvents, e => e.eventDate.TotalDays() < time.CurrentGameDate.TotalDays());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TrendsSwapOnTheirDayAndScoreWhatTheBarOffers()
    {
        Start();
        Trends trends = Trends.instance;
        Trend next = trends.next;
        // The upcoming trend is set to porridge and water as food, ale and the grog keg as drink,
        // and no ingredients.
        next.foodTends = new System.Collections.Generic.List<Item> { Host.Assets.Porridge, Host.Assets.Water };
        next.drinkTrends = new System.Collections.Generic.List<Item> { Host.Assets.Ale, Host.Assets.GrogKeg };
        next.ingredientsTrends.Clear();
        // After three sleeps the upcoming trend is still not current. The fourth sleep swaps it
        // in, queues a new one and restarts the countdown at 4.
        for (int i = 0; i < 3; i++) Sleep();
        Assert.NotSame(next, trends.current);
        Sleep();
        Assert.Same(next, trends.current);
        Assert.NotSame(next, trends.next);
        Assert.Equal(4, trends.daysToNextSwap);
        // porridge and ale on the bar, grog from the tap's keg; no water
        Assert.Equal(3, trends.current.trendScore);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void CraftingTimesAddUpAcrossMidnight()
    {
        GameDate evening = new GameDate { hour = 23, minute = 30 };
        GameDate.Time recipe = new GameDate.Time { hours = 1, minutes = 30 };
        // Half of 1:30 is 0:45, and 23:30 + 0:45 gives 0:15 on day 1, a Tuesday, which still
        // compares as later.
        GameDate done = evening + recipe / 2f;
        Assert.Equal((1, Day.Tue, 0, 15), (done.dayOfSeason, done.day, done.hour, done.minute));
        Assert.True(done > evening);
        Assert.True(new GameDate.Time().IsZero());
    }
}
