using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The tavern's reputation: experience that fills up to the next milestone. Reaching one carries
/// the rest over and raises OnTavernRepMilestoneChanged once with the new milestone. Losses only
/// drain the progress towards the next milestone.
/// </summary>
public class TavernReputation : MonoBehaviour
{
    private static TavernReputation _instance;

    public static TavernReputation instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernReputation>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Experience needed to pass each milestone; the last entry repeats for the ones after.
    /// </summary>
    [SerializeField] int[] milestoneExp = { 100, 250, 500, 1000, 2000 };
    [SerializeField] TextMeshPro milestoneText;
    [SerializeField] ProgressBar progressBar;

    public Action<int> OnTavernRepMilestoneChanged = delegate { };

    public int Milestone { get; private set; }
    public int ReputationExp { get; private set; }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        UpdateDisplay();
    }

    public int ExpToNextMilestone()
    {
        return milestoneExp[Mathf.Min(Milestone, milestoneExp.Length - 1)];
    }

    public void ChangeReputation(int rep)
    {
        ReputationExp = Mathf.Max(0, ReputationExp + rep);

        int previousMilestone = Milestone;
        while (ReputationExp >= ExpToNextMilestone())
        {
            ReputationExp -= ExpToNextMilestone();
            Milestone++;
        }

        UpdateDisplay();
        if (Milestone != previousMilestone)
            OnTavernRepMilestoneChanged(Milestone);
    }

    public void LoadTavernRep(int tavernRep, int tavernProgress)
    {
        int previousMilestone = Milestone;
        Milestone = tavernRep;
        ReputationExp = tavernProgress;
        UpdateDisplay();
        if (Milestone != previousMilestone)
            OnTavernRepMilestoneChanged(Milestone);
    }

    void UpdateDisplay()
    {
        milestoneText.text = Milestone.ToString();
        progressBar.Progress = (float)ReputationExp / ExpToNextMilestone();
    }
}
