/*
 * Keeps the list of upcoming tavern events and starts them on their day. Each new game day may
 * schedule an important guest between minDaysAhead and maxDaysAhead days later, with chance
 * importantGuestChance, and then checks today's events. Opening the tavern triggers the same
 * check. A check drops events whose day has passed and starts each of today's events at most once,
 * only while the tavern is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Schedules tavern events. Each new day may add an important guest some days ahead; on an
/// event's day, once the tavern is open, the guest is spawned.
/// </summary>
public class TavernEventManager : MonoBehaviour
{
    private static TavernEventManager _instance;

    public static TavernEventManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernEventManager>();
            }

            return _instance;
        }
    }

    public List<TavernEvent> tavernEvents = new List<TavernEvent>();

    /// <summary>
    /// Raised for every added event, including ones added from outside through AddEvent.
    /// </summary>
    public Action<TavernEvent> OnEventAdded = delegate { };

    [SerializeField] float importantGuestChance = 0.2f;
    [SerializeField] int minDaysAhead = 2;
    [SerializeField] int maxDaysAhead = 7;
    [SerializeField] string importantGuestDescription = "Important guest";

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void OnEnable()
    {
        // Reads both managers without a null check, so they must be findable whenever this
        // component is enabled.
        WorldTime.instance.OnNextDay += NewDay;
        TavernManager.instance.OnTavernOpen += CheckTodaysEvents;
    }

    void OnDisable()
    {
        if (WorldTime.instance != null) WorldTime.instance.OnNextDay -= NewDay;
        if (TavernManager.instance != null) TavernManager.instance.OnTavernOpen -= CheckTodaysEvents;
    }

    void NewDay()
    {
        if (UnityEngine.Random.Range(0f, 1f) < importantGuestChance)
        {
            // The integer Random.Range excludes its maximum, hence the +1. With 2 and 7 on day 10,
            // the guest lands on a day from 12 to 17.
            ulong day = WorldTime.instance.CurrentGameDate.TotalDays() + (ulong)UnityEngine.Random.Range(minDaysAhead, maxDaysAhead + 1);
            // Whole days times minutes per day gives the event's day at minute zero; only its day
            // is compared later.
            AddEvent(new TavernEvent(EventType.ImportantGuest, GameDate.MinToGameDate(day * GameDate.MIN_IN_DAY), importantGuestDescription));
        }

        // The check runs even when nothing was scheduled, so a day change while the tavern is open
        // starts that day's events.
        CheckTodaysEvents();
    }

    public void AddEvent(TavernEvent tavernEvent)
    {
        tavernEvents.Add(tavernEvent);
        OnEventAdded(tavernEvent);
    }

    public void ClearAllEvents()
    {
        // Raises no event, unlike AddEvent.
        tavernEvents.Clear();
    }

    /// <summary>
    /// Drops events of past days and, while the tavern is open, starts today's unstarted ones.
    /// </summary>
    public void CheckTodaysEvents()
    {
        ulong today = WorldTime.instance.CurrentGameDate.TotalDays();
        // Runs before the open check, so stale events are dropped even while closed. Events for
        // today survive because only earlier days are removed.
        tavernEvents.RemoveAll(e => e.eventDate.TotalDays() < today);

        if (!TavernManager.instance.Open) return;

        foreach (var tavernEvent in tavernEvents)
        {
            // eventStarted stops a second guest when the check runs again the same day, for
            // example on reopening.
            if (tavernEvent.eventDate.TotalDays() == today && !tavernEvent.eventStarted)
            {
                tavernEvent.eventStarted = true;
                if (tavernEvent.eventType == EventType.ImportantGuest)
                    SpawnImportantGuest();
            }
        }
    }

    void SpawnImportantGuest()
    {
        NPCSpawner spawner = NPCRoadManager.instance.GetRandomSpawner();
        GameObject npcObj = Instantiate(CommonReferences.instance.nPCPrefab, spawner.transform.position, Quaternion.identity);
        npcObj.GetComponent<CharacterCreator>().RandomCharacter();
        // The guest keeps the side of the road it spawned on.
        npcObj.GetComponent<NPC>().spawnedLeft = spawner.left;
        npcObj.GetComponent<Customer>().customerType = CustomerType.ImportantGuest;
        CommonReferences.instance.OnGuestSpawn();
    }
}
