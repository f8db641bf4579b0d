using UnityEngine;

/// <summary>
/// Makes the random order quests: an order asks for an amount of one of orderItems and rewards
/// experience per item. Orders are CraftItemTypeQuests with id 0, built at run time, so a save keeps
/// their info instead of an id.
/// </summary>
public class RandomOrderQuest : MonoBehaviour
{
    private static RandomOrderQuest _instance;

    public static RandomOrderQuest instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RandomOrderQuest>();
            }

            return _instance;
        }
    }

    [SerializeField] private Item[] orderItems;
    [SerializeField] private int minAmount = 1;
    [SerializeField] private int maxAmount = 5;
    [SerializeField] private int expPerItem = 10;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// The description keeps {0} for the required amount, as Quest.GetDescription fills it.
    /// </summary>
    public RandomOrderQuestInfo CreateRandomQuestInfo()
    {
        Item item = Utils.RandomArray(orderItems);
        int amount = Random.Range(minAmount, maxAmount + 1);

        RandomOrderQuestInfo info = new RandomOrderQuestInfo();
        info.name = string.Format(LocalisationSystem.instance.GetString("randomOrderName"), item.GetName());
        info.description = string.Format(LocalisationSystem.instance.GetString("randomOrderDescription"), "{0}", item.GetName());
        info.reward = new Reward { exp = amount * expPerItem };
        info.requiredAmount = amount;
        info.item = item;
        return info;
    }

    public Quest CreateQuest(RandomOrderQuestInfo info)
    {
        CraftItemTypeQuest quest = ScriptableObject.CreateInstance<CraftItemTypeQuest>();
        quest.id = 0;
        quest.name = info.name;
        quest.SetDescription(info.description);
        quest.reward = info.reward;
        quest.requiredAmount = info.requiredAmount;
        quest.item = info.item;
        quest.tags = info.tags;
        quest.ingredientType = info.ingredientType;
        quest.ingredients = info.ingredients;
        quest.modifiers = info.modifiers;
        return quest;
    }
}
