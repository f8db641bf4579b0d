/*
 * Registry of quest assets that gives out increasing ids as quests are appended.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDatabase : ScriptableObject
{
    public Quest[] quests;
    public int nextID;
    public int AddQuest(Quest quest)
    {
        // Post-increment: with nextID 5 the quest gets id 5 and nextID becomes 6. The array must
        // be non-null, and adding the same quest again gives it a new id and a second entry.
        quest.id = nextID++;
        List<Quest> questList = new List<Quest>(this.quests);
        questList.Add(quest);
        this.quests = questList.ToArray();
        return quest.id;
    }
}
