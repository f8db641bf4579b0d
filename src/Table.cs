using UnityEngine;

/// <summary>
/// A table gets dirty as customers eat at it. TavernManager lists the Messy ones for a floor
/// worker; the player can wipe it by holding the mouse.
/// </summary>
public class Table : MonoBehaviour, IInteractable
{
    public System.Action OnBecomeClean = delegate { };

    /// <summary>
    /// Set by a load after the table is created; applied in Start.
    /// </summary>
    public float loadedDirtiness;

    [SerializeField] float maxDirtiness = 1000f;
    /// <summary>
    /// Dirtiness from which each level starts: Clean, Messy, Dirty, VeryDirty (0 is Perfect).
    /// </summary>
    [SerializeField] float[] levelThresholds = { 0.01f, 100f, 500f, 800f };
    [SerializeField] float wipeSpeed = 300f;

    float dirtiness;
    public float Dirtiness
    {
        get => dirtiness;
        set => SetDirtiness(value);
    }

    TableDirtLevel tableDirtLevel = TableDirtLevel.Perfect;
    public TableDirtLevel TableDirtLevel
    {
        get => tableDirtLevel;
        set
        {
            if (value == tableDirtLevel) return;
            tableDirtLevel = value;
            CommonReferences.instance.OnAnyTableDirtLevelChanged(tableDirtLevel);
        }
    }

    void Start()
    {
        if (loadedDirtiness > 0)
            SetDirtiness(loadedDirtiness);
    }

    public void AddDirtiness(float amount)
    {
        SetDirtiness(dirtiness + amount);
    }

    public void SetDirtiness(float dirtiness)
    {
        bool wasDirty = this.dirtiness > 0;
        this.dirtiness = Mathf.Clamp(dirtiness, 0, maxDirtiness);

        TableDirtLevel level = TableDirtLevel.Perfect;
        for (int i = 0; i < levelThresholds.Length; i++)
        {
            if (this.dirtiness >= levelThresholds[i]) level = (TableDirtLevel)(i + 1);
        }
        TableDirtLevel = level;

        if (wasDirty && this.dirtiness == 0)
            OnBecomeClean();
    }

    public bool MouseUp()
    {
        return false;
    }

    /// <summary>
    /// Wiping within reach while the button is held.
    /// </summary>
    public bool MouseHold()
    {
        if (dirtiness <= 0 || Vector2.Distance(transform.position, PlayerController.instance.transform.position) > 1.5f)
            return false;

        SetDirtiness(dirtiness - wipeSpeed * Time.deltaTime);
        PlayerController.instance.characterAnimation.SetInteracting(true);
        return true;
    }
}
