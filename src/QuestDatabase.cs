using System.Collections.Generic;
using UnityEngine;

public class QuestDatabase : ScriptableObject
{
    public Quest[] quests;
    public int nextID;
    /// <summary>
    /// Ids come from an increasing counter, so an id is never reused, even after quests are removed
    /// from the array.
    /// </summary>
    public int AddQuest(Quest quest)
    {
        quest.id = nextID++;
        List<Quest> r = new List<Quest>(this.quests);
        r.Add(quest);
        this.quests = r.ToArray();
        return quest.id;
    }
}
