/*
 * Shows the reputation needed on a label, or a "coming soon" text when no reward is set; in that
 * case the lock never opens. Enabling checks the current milestone at once, so content already
 * earned unlocks without waiting for a change event.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Covers locked content until the tavern reputation milestone reaches the reward's number, then
/// unlocks its ContentLock and destroys itself.
/// </summary>
public class RepLock : MonoBehaviour
{
    [SerializeField]
    private ReputationReward reputationReward;

    [SerializeField]
    private TextMeshPro unlockText;
    
    private void Awake()
    {
        if(unlockText != null)
            unlockText.text = reputationReward == null ? LocalisationSystem.instance.GetString("Coming soon!") : String.Format(LocalisationSystem.instance.GetString("Unlocked at Tavern Reputation {0}"), reputationReward.repNumber.ToString());
    }

    private void CheckRep(int rep)
    {
        if(reputationReward == null)
        {
            return;
        }
        if (rep >= reputationReward.repNumber)
        {
            GetComponent<ContentLock>().Unlock();
            Destroy(this.gameObject);
        }
    }

    private void OnEnable()
    {
        CheckRep(TavernReputation.instance.Milestone);
        TavernReputation.instance.OnTavernRepMilestoneChanged += CheckRep;
    }

    /// <summary>
    /// Unsubscribing in both OnDisable and OnDestroy is harmless, because removing an absent
    /// handler leaves the event unchanged.
    /// </summary>
    private void OnDisable()
    {
        if (TavernReputation.instance != null)
            TavernReputation.instance.OnTavernRepMilestoneChanged -= CheckRep;
    }

    private void OnDestroy()
    {
        if (TavernReputation.instance != null)
            TavernReputation.instance.OnTavernRepMilestoneChanged -= CheckRep;
    }
}
