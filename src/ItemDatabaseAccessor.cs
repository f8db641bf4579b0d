using UnityEngine;

/// <summary>
/// Scene singleton holding the ItemDatabase asset; looks Items up by id.
/// </summary>
public class ItemDatabaseAccessor : MonoBehaviour
{
    private static ItemDatabaseAccessor _instance;

    public ItemDatabase itemDatabase;

    public static ItemDatabaseAccessor instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ItemDatabaseAccessor>();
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
    /// Null when no Item has the id.
    /// </summary>
    public Item GetItem(int id)
    {
        foreach (Item entry in itemDatabase.items)
        {
            if (entry.id == id)
            {
                return entry;
            }
        }

        return null;
    }
}
