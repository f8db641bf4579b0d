using UnityEngine;

/// <summary>
/// Scene singleton holding the CropDatabase asset; looks Crops up by id.
/// </summary>
public class CropDatabaseAccessor : MonoBehaviour
{
    private static CropDatabaseAccessor _instance;

    public CropDatabase cropDatabase;

    public static CropDatabaseAccessor instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CropDatabaseAccessor>();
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
    /// Null when no Crop has the id.
    /// </summary>
    public Crop GetCrop(int id)
    {
        foreach (Crop entry in cropDatabase.Crops)
        {
            if (entry.id == id)
            {
                return entry;
            }
        }

        return null;
    }
}
