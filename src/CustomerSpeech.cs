/*
 * Drives a customer's chat bubble by picking localisation keys from CustomerText based on mood,
 * preference, heat and dirt, then showing them through the ChatBox when cooldowns allow. Chat
 * obeys a cooldown shared by every customer through CommonReferences and also this customer's own.
 * ImmediatelySay skips the shared check and pushes back the customer's own cooldown. Sit and stand
 * events from the NPC detach and reattach the bubble. CustomerSittingDown can be called repeatedly
 * because it rate-limits itself.
 */
using System.Linq;
using UnityEngine;

public class CustomerSpeech : MonoBehaviour
{
    [SerializeField] ChatBox chatBox;
    Vector3 localPos;

    float chatCD = 20f;
    float nextSittingDownSpeech;
    float nextChat;

    NPC npc;
    Customer customer;

    private void Awake()
    {
        localPos = chatBox.transform.localPosition;

        npc = GetComponent<NPC>();
        customer = GetComponent<Customer>();

        GetComponent<NPC>().OnSit += () =>
        {
            // The first seated remark comes 0 to 10 seconds after sitting, and the bubble is
            // unparented so it no longer follows the NPC.
            nextSittingDownSpeech = Time.time + Random.Range(0f, 10f);
            chatBox.transform.parent = null;
        };
        GetComponent<NPC>().OnStand += () =>
        {
            chatBox.transform.parent = transform;
            // Restores the offset cached in Awake, since the bubble was left behind while
            // detached.
            chatBox.transform.localPosition = localPos;
        };
    }

    public void CustomerEnterTavern()
    {
        // Random.Range with ints excludes 100, so each < 50 test is a 50% roll, and half of all
        // entrances are silent.
        if (Random.Range(0, 100) < 50) return;

        if (Random.Range(0, 100) < 50)
        {
            // A drink or food preference gets its own line only on a further 50% roll; otherwise
            // the neutral line is used.
            if (customer.preference == CustomerPreference.Drink && Random.Range(0, 100) < 50) Chat(Utils.RandomArray(CustomerText.enterTavernDrink));
            else if (customer.preference == CustomerPreference.Food && Random.Range(0, 100) < 50) Chat(Utils.RandomArray(CustomerText.enterTavernFood));
            else Chat(Utils.RandomArray(CustomerText.enterTavernNeutral));
        }
        else ChatAboutCleanliness(npc?.seat?.table);
    }

    public void CustomerSittingDown()
    {
        if (Time.time >= nextSittingDownSpeech)
        {
            // After the first remark, seated customers try again every 10 seconds.
            nextSittingDownSpeech = Time.time + 10f;

            if (customer.CurrentMoodState == MoodState.Rowdy) Chat(Utils.RandomArray(CustomerText.rowdy));
            else if (Random.Range(0, 100) < 50) return;
            else if (!ChatAboutHeat())
            {
                if (!ChatAboutCleanliness(npc?.seat?.table))
                {
                    if (!TavernManager.instance.tableNeedsClean.Any() && Random.Range(0, 100) < 30) Chat(Utils.RandomArray(CustomerText.tavernClean));
                    else Chat(Utils.RandomArray(CustomerText.neutralInTavern));
                }
            }
        }
    }

    public void Chat(string text, bool translate = true)
    {
        if (translate) text = LocalisationSystem.instance.GetString(text);

        if (Time.time >= CommonReferences.instance.nextChatTime && Time.time > nextChat)
        {
            chatBox.SetChatText(text);

            // The shared cooldown shrinks as the tavern fills: 20 s with no customers, 15 s at 10
            // customers, and 10 s at 20 or more, because Lerp clamps its input.
            float amount = Mathf.Max(0.5f, Mathf.Lerp(1f, 0.5f, TavernManager.instance.customers.Count / 20f));
            CommonReferences.instance.nextChatTime = Time.time + (chatCD * amount);
        }
    }

    public void ImmediatelySay(string text, bool translate = true)
    {
        if (translate) text = LocalisationSystem.instance.GetString(text);

        chatBox.SetChatText(text);
        nextChat = Time.time + chatCD;
    }

    /// <summary>
    /// Returns true when a remark was attempted, even if Chat dropped it. Tavern dirt beyond
    /// Clean wins over table dirt. A null table counts as clean.
    /// </summary>
    bool ChatAboutCleanliness(Table table)
    {
        bool tavernDirty = TavernManager.instance.DirtLevel != DirtLevel.Clean && TavernManager.instance.DirtLevel != DirtLevel.Perfect;
        bool tableDirty = table != null && (table.TableDirtLevel != TableDirtLevel.Clean && table.TableDirtLevel != TableDirtLevel.Perfect);

        if (tavernDirty)
        {
            ChatAboutTavernDirty();
            return true;
        }
        else if (tableDirty && customer.customerState == CustomerState.EatingAtTable)
        {
            Chat(Utils.RandomArray(CustomerText.tableDirty));
            return true;
        }
        else return false;
    }

    bool ChatAboutHeat()
    {
        if (TavernManager.instance.CurrentHeatLevel == HeatLevel.Hot)
        {
            Chat(Utils.RandomArray(CustomerText.tooHot));
            return true;
        }
        else if (TavernManager.instance.CurrentHeatLevel == HeatLevel.Cold)
        {
            Chat(Utils.RandomArray(CustomerText.tooCold));
            return true;
        }
        return false;
    }

    void ChatAboutTavernDirty()
    {
        if (TavernManager.instance.DirtLevel == DirtLevel.Messy || TavernManager.instance.DirtLevel == DirtLevel.Dirty)
        {
            Chat(Utils.RandomArray(CustomerText.tavernDirty));
        }
        else if (TavernManager.instance.DirtLevel == DirtLevel.Filthy || TavernManager.instance.DirtLevel == DirtLevel.Disgusting)
        {
            Chat(Utils.RandomArray(CustomerText.tavernFilthy));
        }
    }
}
