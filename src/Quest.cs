/*
 * Quest asset whose subclasses override the activation hooks and call ProgressQuest to notify
 * whichever listener is assigned to OnProgressQuest.
 */
using System;
using UnityEngine;

public class Quest : ScriptableObject
{
    public int id;
    public string nameId;

    [SerializeField]
    private string description;

    public int requiredAmount = 1;
    public bool abandonable = true;
    public Reward reward;
    public Quest[] linkedQuests;
    /// <summary>
    /// Starts as a no-op, so ProgressQuest can invoke it with no listener attached.
    /// </summary>
    public Action OnProgressQuest = () => { };

    public virtual void ActivateQuest() 
    {

    }
    
    public virtual void DeactivateQuest() 
    {

    }

    protected void ProgressQuest() 
    {
        OnProgressQuest.Invoke();
    }

    public void ClearOnProgressQuest()
    {
        OnProgressQuest = () => { };
    }

    public string GetName()
    {
        string nameText = LocalisationSystem.instance.GetString(nameId);
        // Falls back to the asset's own name when the key has no text.
        return !string.IsNullOrEmpty(nameText) ? nameText : name;
    }
    /// <summary>
    /// Nonzero id treats description as a localisation key; id 0 formats the raw text, so "Collect
    /// {0}" with requiredAmount 3 gives "Collect 3".
    /// </summary>
    public string GetDescription() => id != 0 ? string.Format(LocalisationSystem.instance.GetString(description), requiredAmount) : string.Format(description, requiredAmount);
    public void SetDescription(string description) => this.description = description;
}
