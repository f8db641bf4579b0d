/*
 * Runs one shared tooltip that shows a quest's name, description, XP and up to rewardIcons.Length
 * item rewards, either for a hovered quest or for a completed one. Completed quests queued in
 * awaitingCompleteList are pinned one at a time by Update. While one is pinned, hover fills and
 * visibility changes are ignored. Closing it, through closeButton or CloseCompleteQuest, removes
 * it from the queue, hides the panel and raises OnCompleteQuestClose. The next queued quest then
 * appears on the following Update.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a quest's name, description and rewards while a quest entry is hovered. Completed quests
/// wait in awaitingCompleteList and are shown one at a time with the completion header until the
/// player closes them, which raises OnCompleteQuestClose.
/// </summary>
public class QuestTooltip : MonoBehaviour
{
    private static QuestTooltip _instance;

    public static QuestTooltip instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuestTooltip>();
            }

            return _instance;
        }
    }

    public List<ActiveQuest> awaitingCompleteList = new List<ActiveQuest>();
    /// <summary>
    /// Starts with an empty handler so raising it with no subscribers never throws.
    /// </summary>
    public Action<ActiveQuest> OnCompleteQuestClose = delegate { };

    [SerializeField] private GameObject content;
    [SerializeField] private TextMeshPro questNameText;
    [SerializeField] private TextMeshPro questDescriptionText;
    [SerializeField] private TextMeshPro xpRewardText;
    [SerializeField] private Icon[] rewardIcons;
    [SerializeField] private TextMeshPro[] rewardAmountTexts;
    [SerializeField] private GameObject completeHeader;
    [SerializeField] private SpriteButton closeButton;

    /// <summary>
    /// Non-null only while a completed quest is pinned; every guard in the class keys off it.
    /// </summary>
    private ActiveQuest shownCompleteQuest;

    /// <summary>
    /// Hover changes are ignored while a completed quest is shown.
    /// </summary>
    public bool TooltipVisible
    {
        get => content.activeSelf;
        set
        {
            if (shownCompleteQuest == null)
                content.SetActive(value);
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        else
            return;

        content.SetActive(false);
        completeHeader.SetActive(false);
        closeButton.OnInteractAction += CloseCompleteQuest;
    }

    void Update()
    {
        // Only the first queued quest is taken. It stays in the list until closed, so a quest
        // queued twice is shown twice.
        if (shownCompleteQuest == null && awaitingCompleteList.Count > 0)
        {
            shownCompleteQuest = awaitingCompleteList[0];
            Fill(shownCompleteQuest.CreateTooltipInfo());
            completeHeader.SetActive(true);
            content.SetActive(true);
        }
    }

    public void FillTooltipInfo(QuestTooltipInfo info)
    {
        if (shownCompleteQuest == null)
            Fill(info);
    }

    public void CloseCompleteQuest()
    {
        // Clicking close during a plain hover does nothing.
        if (shownCompleteQuest == null)
            return;

        ActiveQuest closed = shownCompleteQuest;
        // List.Remove drops only the first matching entry, which is the one that was pinned.
        awaitingCompleteList.Remove(closed);
        shownCompleteQuest = null;
        completeHeader.SetActive(false);
        content.SetActive(false);
        // Raised last, after the pin is cleared, so a handler may queue another quest and see it
        // pinned on the next Update.
        OnCompleteQuestClose(closed);
    }

    private void Fill(QuestTooltipInfo info)
    {
        questNameText.text = info.questName;
        questDescriptionText.text = info.questDescription;
        xpRewardText.text = info.xpReward + " XP";

        for (int i = 0; i < rewardIcons.Length; i++)
        {
            // Every icon slot is visited. A slot whose reward has no itemInstance hides its icon
            // and blanks its amount, so fewer rewards than slots leave the later slots empty.
            ItemInstanceAmount reward = Utils.ArrayGetValue(info.itemRewards, i);
            rewardIcons[i].gameObject.SetActive(reward.itemInstance != null);
            rewardAmountTexts[i].text = reward.itemInstance != null ? reward.amount.ToString() : "";

            // A hidden icon keeps its previous item, since only visible slots are reassigned.
            if (reward.itemInstance != null)
                rewardIcons[i].ItemInstance = reward.itemInstance;
        }
    }
}
