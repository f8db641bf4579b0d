/*
 * Keeps one generated order per offer text in the offers array. The whole set is replaced on each
 * new day and as soon as the random-orders reputation unlock fires. While locked every offer is
 * null, which leaves the texts blank and the accept buttons hidden. Accepting hands the quest to
 * QuestManager and empties that slot until the next refresh.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The order board: a new set of random orders each day once random orders are unlocked by
/// reputation. Accepting an order adds it to the player's quests.
/// </summary>
public class OrderQuestUI : UISoloWindow
{
    private static OrderQuestUI _instance;

    public static OrderQuestUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<OrderQuestUI>();
            }

            return _instance;
        }
    }

    [SerializeField] private TextMeshPro[] offerTexts;
    [SerializeField] private SpriteButton[] acceptButtons;

    private Quest[] offers;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();

        // Sized by offerTexts; acceptButtons share the index and need at least as many entries.
        offers = new Quest[offerTexts.Length];
        for (int i = 0; i < acceptButtons.Length; i++)
        {
            // A per-iteration copy, so each button accepts its own slot.
            int index = i;
            acceptButtons[i].OnInteractAction += () => AcceptOrder(index);
        }
    }

    protected override void Start()
    {
        base.Start();
        WorldTime.instance.OnNextDay += NewOffers;
        // Of all rep unlocks, only the random-orders one refreshes the offers at once, rather than
        // waiting for the next day.
        RepUnlocksManager.instance.OnRepUnlock += reward => { if (reward == RepUnlocksManager.instance.repUnlockRandomOrders) NewOffers(); };
        NewOffers();
    }

    protected override void OpenUI()
    {
        UpdateOffers();
        base.OpenUI();
    }

    private void NewOffers()
    {
        // Checked on every refresh, so offers appear once the milestone reaches the unlock's
        // repNumber.
        bool unlocked = TavernReputation.instance.Milestone >= RepUnlocksManager.instance.repUnlockRandomOrders.repNumber;

        for (int i = 0; i < offers.Length; i++)
        {
            offers[i] = unlocked ? RandomOrderQuest.instance.CreateQuest(RandomOrderQuest.instance.CreateRandomQuestInfo()) : null;
        }
        UpdateOffers();
    }

    private void UpdateOffers()
    {
        for (int i = 0; i < offers.Length; i++)
        {
            // Shows the name, the description and the reward XP, one per line; an empty slot shows
            // nothing.
            offerTexts[i].text = offers[i] == null ? "" : offers[i].GetName() + "\n" + offers[i].GetDescription() + "\n" + offers[i].reward.exp + " XP";
            acceptButtons[i].gameObject.SetActive(offers[i] != null);
        }
    }

    private void AcceptOrder(int index)
    {
        QuestManager.instance.AddQuest(offers[index]);
        // The slot is emptied so the same quest cannot be accepted twice; its button hides in
        // UpdateOffers.
        offers[index] = null;
        UpdateOffers();
    }
}
