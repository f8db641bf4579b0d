/*
 * Lists the accepted quests with id 0 in parallel rows, each with a deliver button. The rows are
 * rebuilt whenever QuestManager adds or removes a quest and whenever the window opens. A deliver
 * button reads its row's current quest when clicked. It then walks the action bar slots, then the
 * inventory slots, removing one matching unit for each ProgressQuest call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Where accepted random orders (id 0 quests) are handed in: each row shows an order's progress,
/// and its button delivers every matching item from the action bar and inventory, one unit per
/// progress step, until the order is complete.
/// </summary>
public class CompleteOrderQuestUI : UISoloWindow
{
    private static CompleteOrderQuestUI _instance;

    public static CompleteOrderQuestUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CompleteOrderQuestUI>();
            }

            return _instance;
        }
    }

    [SerializeField] private QuestItemUI[] orderRows;
    /// <summary>
    /// Indexed alongside orderRows, so it needs at least as many entries as orderRows.
    /// </summary>
    [SerializeField] private SpriteButton[] deliverButtons;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();

        for (int i = 0; i < deliverButtons.Length; i++)
        {
            // A per-iteration copy, so each button's lambda keeps its own index instead of the
            // loop's final value.
            int index = i;
            // The quest is read from the row when clicked, so a button always acts on whatever
            // UpdateOrders last put in its row.
            deliverButtons[i].OnInteractAction += () => Deliver(orderRows[index].ActiveQuest);
        }
    }

    protected override void Start()
    {
        base.Start();
        QuestManager.instance.OnQuestAdded += UpdateOrders;
        QuestManager.instance.OnQuestRemoved += UpdateOrders;
        UpdateOrders();
    }

    protected override void OpenUI()
    {
        UpdateOrders();
        base.OpenUI();
    }

    private void UpdateOrders()
    {
        // Only id 0 quests are orders here; orders beyond the number of rows are not shown.
        List<ActiveQuest> orders = QuestManager.instance.currentQuests.Where(q => q.quest.id == 0).ToList();

        for (int i = 0; i < orderRows.Length; i++)
        {
            // Unused rows get a null quest and are hidden together with their button.
            orderRows[i].ActiveQuest = i < orders.Count ? orders[i] : null;
            orderRows[i].gameObject.SetActive(i < orders.Count);
            deliverButtons[i].gameObject.SetActive(i < orders.Count);
        }
    }

    private void Deliver(ActiveQuest order)
    {
        // The cast requires every id 0 quest to be a RequiredItemQuest.
        RequiredItemQuest quest = (RequiredItemQuest)order.quest;
        bool delivered = false;

        foreach (Slot slot in ActionBarInventory.instance.slots.Concat(Inventory.instance.slots))
        {
            // order.active is checked before each unit, so removal stops as soon as the order
            // reports inactive, even partway through a stack.
            while (order.active && slot.itemInstance != null && quest.DoesItemMeetRequirements(slot.itemInstance))
            {
                slot.RemoveItem();
                order.ProgressQuest();
                delivered = true;
            }
        }

        // The error appears only when not a single unit was handed in.
        if (!delivered)
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("No items for this order"));
    }
}
