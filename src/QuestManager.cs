/*
 * Keeps the list of quests the player currently has, reached through a lazily found singleton.
 * AddQuest wraps a Quest in an ActiveQuest, loads its progress and activates it. It also hooks the
 * quest's completion event, so a completed quest removes itself and, unless its id is 0, joins the
 * tooltip's awaiting-complete list. Either RemoveQuest overload unhooks those handlers, then drops
 * and deactivates the quest. OnQuestAdded and OnQuestRemoved fire after the list changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour
{
    #region Singleton
    private static QuestManager _instance;
    public static QuestManager instance
    {
        get
        {
            // Searches the scene when no instance is stored yet, such as before Awake runs.
            if (_instance == null) { _instance = FindObjectOfType<QuestManager>(); }
            return _instance;
        }
    }
    #endregion

    public System.Action OnQuestAdded = delegate { };
    public System.Action OnQuestRemoved = delegate { };
    public List<ActiveQuest> currentQuests { get; private set; } = new();

    private void Awake()
    {
        // A duplicate instance returns here, leaving its currentQuests empty.
        if (Utils.CheckSingleton(_instance, this)) { _instance = this; }
        else { return; }

        currentQuests = new();
    }

    public ActiveQuest AddQuest(Quest quest, int progress = 0)
    {
        ActiveQuest newQuest = new(quest);
        newQuest.LoadQuestProgress(progress);
        currentQuests.Add(newQuest);

        // Completion calls RemoveQuest(ActiveQuest), so a finished quest leaves the list without
        // the caller doing anything.
        newQuest.OnQuestComplete += RemoveQuest;
        if(quest.id != 0) { newQuest.OnQuestComplete += AddToQuestCompleteList; }
        OnQuestAdded.Invoke();
        quest.ActivateQuest();
        Sound.instance.PlayOneShot(Sound.instance.newQuest.RandomArray());
        return newQuest;
    }

    public void RemoveQuest(ActiveQuest activeQuest)
    {
        activeQuest.OnQuestComplete -= RemoveQuest;
        // Unsubscribing a handler that was never added, as for quests with id 0, does nothing.
        activeQuest.OnQuestComplete -= AddToQuestCompleteList;
        currentQuests.Remove(activeQuest);
        activeQuest.DeactivateQuest();
        OnQuestRemoved.Invoke();
    }

    public void RemoveQuest(Quest quest)
    {
        // The quest must be active, because Find returns null when no entry matches.
        ActiveQuest activeQuest = currentQuests.Find(q => q.quest == quest);
        activeQuest.OnQuestComplete -= RemoveQuest;
        activeQuest.OnQuestComplete -= AddToQuestCompleteList;
        currentQuests.Remove(activeQuest);
        activeQuest.DeactivateQuest();
        OnQuestRemoved.Invoke();
    }

    public ActiveQuest GetActiveQuest(Quest quest) => currentQuests.Find(q => q.quest == quest);

    private void AddToQuestCompleteList(ActiveQuest activeQuest)
    {
        // The check keeps an ActiveQuest from being listed twice.
        if(QuestTooltip.instance.awaitingCompleteList.Contains(activeQuest) == false) { QuestTooltip.instance.awaitingCompleteList.Add(activeQuest); }
    }

    private void OnDisable()
    {
        // Quests are deactivated but stay in the list with their handlers still attached.
        foreach(ActiveQuest quest in currentQuests)
        {
            quest.DeactivateQuest();
        }
    }
}
