/*
 * Toggles the quest log panel from an input action or a direct call, and rebuilds its list of
 * entries from QuestManager whenever a quest is added or removed. Each rebuild destroys all
 * previous entries. It then creates one entry per current quest whose id is not 0, stacks them
 * downward by questItemSpacing and wires each entry's SpriteButton to abandon its quest.
 * QuestManager must exist by Start, because the subscriptions and the first build happen there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The quest log panel, toggled by its key: one QuestItemUI per current quest, random orders
/// (id 0) left out since those are handed in through CompleteOrderQuestUI.
/// </summary>
public class QuestLogUI : MonoBehaviour
{
    private static QuestLogUI _instance;

    /// <summary>
    /// Lazily searches the scene when read before Awake has stored the instance.
    /// </summary>
    public static QuestLogUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuestLogUI>();
            }

            return _instance;
        }
    }

    public bool open;
    // The log's button; tutorial arrows point at it.
    public GameObject questArrow;

    [SerializeField] private InputActionReference toggleAction;
    [SerializeField] private GameObject content;
    [SerializeField] private QuestItemUI questItemPrefab;
    [SerializeField] private Transform questItemsParent;
    [SerializeField] private float questItemSpacing = 0.4f;

    private List<QuestItemUI> questItems = new List<QuestItemUI>();

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        // Makes the panel match the open flag as set in the inspector.
        content.SetActive(open);
        QuestManager.instance.OnQuestAdded += UpdateQuestLog;
        QuestManager.instance.OnQuestRemoved += UpdateQuestLog;
        UpdateQuestLog();
    }

    void OnEnable()
    {
        if (toggleAction != null) toggleAction.action.performed += ToggleQuestLog;
    }

    void OnDisable()
    {
        if (toggleAction != null) toggleAction.action.performed -= ToggleQuestLog;
    }

    private void ToggleQuestLog(InputAction.CallbackContext context)
    {
        ToggleQuestLog();
    }

    public void ToggleQuestLog()
    {
        open = !open;
        content.SetActive(open);
    }

    private void UpdateQuestLog()
    {
        foreach (QuestItemUI questItem in questItems)
        {
            // Unity's Destroy takes effect at the end of the frame, so clearing the list right
            // after is what lets the new entries count their positions from zero.
            Destroy(questItem.gameObject);
        }
        questItems.Clear();

        foreach (ActiveQuest activeQuest in QuestManager.instance.currentQuests)
        {
            if (activeQuest.quest.id == 0)
                continue;

            QuestItemUI questItem = Instantiate(questItemPrefab, questItemsParent);
            // The count before Add is the entry's index among the shown quests. With spacing 0.4,
            // the third shown quest sits at local y -0.8, and skipped id-0 quests leave no gap.
            questItem.transform.localPosition = Vector3.down * questItemSpacing * questItems.Count;
            questItem.ActiveQuest = activeQuest;
            // includeInactive true finds the button even while it sits on an inactive child.
            questItem.GetComponentInChildren<SpriteButton>(true).OnInteractAction += questItem.AbandonQuest;
            questItems.Add(questItem);
        }
    }
}
