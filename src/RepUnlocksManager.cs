using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the reward of every reputation milestone (allReputationRewards[i] is milestone i + 1) and
/// hands each one out through OnRepUnlock when the tavern reaches its milestone.
/// </summary>
public class RepUnlocksManager : MonoBehaviour
{
    private static RepUnlocksManager _instance;

    public static RepUnlocksManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RepUnlocksManager>();
            }

            return _instance;
        }
    }

    public static int MaxMilstone => instance.allReputationRewards.Count;

    public List<ReputationReward> allReputationRewards = new List<ReputationReward>();

    // The rewards whose milestones unlock these parts of the game.
    public ReputationReward repUnlockStaff;
    public ReputationReward repUnlockRandomOrders;
    public ReputationReward repUnlockTrends;
    public ReputationReward repUnlockXPUpgrades;
    public ReputationReward repUnlockBrewingCooking;

    public Action<ReputationReward> OnRepUnlock = delegate { };

    private int unlockedMilestone;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        // Milestones already reached when the game starts have nothing left to hand out.
        unlockedMilestone = TavernReputation.instance.Milestone;
        TavernReputation.instance.OnTavernRepMilestoneChanged += MilestoneChanged;
    }

    /// <summary>
    /// Every reward between the last handed-out milestone and the new one is given once, in
    /// order. Going down (a loaded save) only moves the mark back.
    /// </summary>
    private void MilestoneChanged(int milestone)
    {
        foreach (ReputationReward reward in allReputationRewards)
        {
            if (reward.repNumber > unlockedMilestone && reward.repNumber <= milestone)
            {
                OnRepUnlock(reward);
            }
        }

        unlockedMilestone = milestone;
    }
}
