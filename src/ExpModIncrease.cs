/*
 * A single learnable step that, once bought with tavern XP, nudges every current modifier of its
 * parent ExpModSlotUI. UpdateLearnt and UpdateUnlearnt change the flag, the sprite and the
 * modifiers together. They go through ChangeModifiers, which also reports the change to the slot.
 */
using UnityEngine;

/// <summary>
/// One upgrade step of an ExpModSlotUI. Clicking it spends tavern XP and raises every modifier of
/// its slot by increase; unlearning takes the same step back.
/// </summary>
public class ExpModIncrease : MonoBehaviour, IInteractable
{
    public bool learnt;

    [SerializeField] private int cost = 100;
    [SerializeField] private float increase = 0.1f;
    [SerializeField] private Sprite learntSprite;
    [SerializeField] private Sprite unlearntSprite;

    private ExpModSlotUI slot;

    /// <summary>
    /// The parent slot is looked up once, including inactive parents, and cached.
    /// </summary>
    private ExpModSlotUI Slot => slot != null ? slot : slot = GetComponentInParent<ExpModSlotUI>(true);

    public bool MouseUp()
    {
        // An already learnt step ignores clicks, so its cost is never charged twice.
        if (learnt)
            return true;

        if (TavernManager.instance.TavernXP < cost)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Not enough XP"));
            return true;
        }

        TavernManager.instance.TavernXP -= cost;
        UpdateLearnt();
        Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f, 1f);
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }

    /// <summary>
    /// No learnt check here: each call applies increase again, so calls must alternate with
    /// UpdateUnlearnt. XP is not touched.
    /// </summary>
    public void UpdateLearnt()
    {
        learnt = true;
        GetComponent<SpriteRenderer>().sprite = learntSprite;
        ChangeModifiers(increase);
    }

    public void UpdateUnlearnt()
    {
        learnt = false;
        GetComponent<SpriteRenderer>().sprite = unlearntSprite;
        ChangeModifiers(-increase);
    }

    private void ChangeModifiers(float change)
    {
        // Each modifier moves by change: with increase 0.1, learning adds 0.1 and unlearning
        // subtracts 0.1.
        foreach (Modifier modifier in Slot.currentMods)
        {
            modifier.ProgressModifer(change);
        }
        Slot.OnModIncreased(change);
    }
}
