using UnityEngine;

/// <summary>
/// Scene singleton holding the QuestDatabase asset; looks Quests up by id.
/// </summary>
public class QuestDatabaseAccessor : MonoBehaviour
{
    private static QuestDatabaseAccessor _instance;

    public QuestDatabase questDatabase;

    public static QuestDatabaseAccessor instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuestDatabaseAccessor>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Null when no Quest has the id.
    /// </summary>
    public Quest GetQuest(int id)
    {
        foreach (Quest entry in questDatabase.quests)
        {
            if (entry.id == id)
            {
                return entry;
            }
        }

        return null;
    }
}
