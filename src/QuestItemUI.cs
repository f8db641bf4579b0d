/*
 * Lists an active quest's name and progress, refreshes the progress when the quest reports it,
 * shows the quest tooltip on hover, and asks the player to confirm before abandoning.
 */
using TMPro;
using UnityEngine;

public class QuestItemUI : MonoBehaviour, IHoverable
{
    [SerializeField]
    ActiveQuest activeQuest;

    [SerializeField]
    TextMeshPro questNameText;

    [SerializeField]
    TextMeshPro questProgressText;

    public ActiveQuest ActiveQuest
    {
        get
        {
            return activeQuest;
        }

        set
        {
            // Returning on the same quest keeps the handler from being subscribed twice.
            if (activeQuest == value)
                return;

            // Unsubscribing the old quest stops its progress from rewriting this item's text.
            if (activeQuest != null)
                activeQuest.OnQuestProgress -= SetQuestProgressText;

            activeQuest = value;

            // Null only detaches the quest, so the old texts stay on screen.
            if (activeQuest == null)
                return;

            questNameText.text = activeQuest.quest.GetName();

            // The text is set now because the handler otherwise runs only when the event is
            // raised.
            SetQuestProgressText(activeQuest);
            activeQuest.OnQuestProgress += SetQuestProgressText;
        }
    }

    public bool OnHover()
    {
        // False reports that no tooltip was shown.
        if (activeQuest == null || activeQuest.quest == null)
            return false;

        QuestTooltip.instance.FillTooltipInfo(ActiveQuest.CreateTooltipInfo());
        QuestTooltip.instance.TooltipVisible = true;

        return true;
    }

    public void AbandonQuest()
    {
        if (!activeQuest.quest.abandonable)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Cannot abandon"));
            return;
        }

        SpriteUI.instance.yesNoDialogue.Open = true;
        SpriteUI.instance.yesNoDialogue.boxText.text = LocalisationSystem.instance.GetString("Abandon quest?");
        // The quest is removed only once the player confirms with the yes button.
        SpriteUI.instance.yesNoDialogue.yesButton.OnInteractAction += () =>
        {
            QuestManager.instance.RemoveQuest(activeQuest);
        };

        // The tooltip is hidden while the dialogue is open.
        QuestTooltip.instance.TooltipVisible = false;
    }

    public void OffHover()
    {
        QuestTooltip.instance.TooltipVisible = false;
    }

    void OnValidate()
    {
        // Fills the texts after editor changes so they match the assigned quest; the setter would
        // return early, as the quest is already the field's.
        if (activeQuest != null && activeQuest.quest != null)
        {
            questNameText.text = activeQuest.quest.GetName();
            SetQuestProgressText(activeQuest);
        }
    }

    void SetQuestProgressText(ActiveQuest quest)
    {
        questProgressText.text = quest.GetQuestProgressString();
    }

    void OnDestroy()
    {
        // Unsubscribing here keeps the quest's event from calling into a destroyed item.
        if (activeQuest != null)
            activeQuest.OnQuestProgress -= SetQuestProgressText;
    }
}
