using UnityEngine;

/// <summary>
/// Scene singleton holding the TalentDatabase asset; looks Talents up by id.
/// </summary>
public class TalentDatabaseAccessor : MonoBehaviour
{
    private static TalentDatabaseAccessor _instance;

    public TalentDatabase talentDatabase;

    public static TalentDatabaseAccessor instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TalentDatabaseAccessor>();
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
    /// Null when no Talent has the id.
    /// </summary>
    public Talent GetTalent(int id)
    {
        foreach (Talent entry in talentDatabase.talents)
        {
            if (entry.id == id)
            {
                return entry;
            }
        }

        return null;
    }
}
