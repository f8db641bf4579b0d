/*
 * Drives one clickable node of the talent tree. It shows a learnt, unlearnt or unavailable sprite,
 * takes or refunds the talent's skill-point cost, and adds or removes the talent's recipes and
 * crops in the known lists. SetUp must run before any visual update, because it caches the
 * SpriteRenderer and subscribes to the UI-open and skill-point events that OnDestroy later
 * removes. Learnt state is mirrored in TalentUI's talentsLearntID, and CheckTalentLearnt brings
 * the slot back in line with that list each time the UI opens. A click learns the talent only if
 * its cost fits and it has no parents or at least one learnt parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TalentSlotUI : MonoBehaviour, IInteractable, IHoverable
{
    public Talent talent;

    /// <summary>
    /// Changed only by UpdateLearntTalent and UpdateUnlearntTalent, which keep it in step with
    /// talentsLearntID and the known recipe and crop lists.
    /// </summary>
    public bool learnt
    {
        get;
        private set;
    }

    [SerializeField]
    private Sprite learntSprite;

    [SerializeField]
    private Sprite unavailableSprite;

    [SerializeField]
    private Sprite unlearntSprite;

    [SerializeField]
    private TextMeshPro nameText;

    private SpriteRenderer spriteRenderer;

    [SerializeField]
    public TalentSlotUI[] parents;

    [SerializeField]
    public TextMeshPro physicalText;

    [SerializeField]
    public TextMeshPro mentalText;

    [SerializeField]
    public TextMeshPro natureText;

    [SerializeField]
    private Transform joinersParent;

    /// <summary>
    /// Shifts which character of the talent name becomes the second letter of the short label built
    /// in SetNameText.
    /// </summary>
    [SerializeField]
    private int textOffset;

    /// <summary>
    /// Makes SetUp run its body once, so the event handlers are not added twice.
    /// </summary>
    private bool setUpDone;

    private void Start()
    {
        SetNameText();
    }

    private void UpdateVisual()
    {
        if (!learnt)
        {
            UpdateUnlearntVisual();
        }
        else
        {
            UpdateLearntVisual();
        }
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, so the label and the three cost
    /// texts refresh without entering play mode.
    /// </summary>
    private void OnValidate()
    {
        SetNameText();
        physicalText.text = talent.cost.physical.ToString();
        mentalText.text = talent.cost.mental.ToString();
        natureText.text = talent.cost.nature.ToString();
    }

    /// <summary>
    /// Builds a two-character label from the first character and the one at 1 + textOffset, falling
    /// back to index 1 when the name is too short. With textOffset 2, "Farming" gives "Fm", while
    /// "Ale" has no index 3 and gives "Al".
    /// </summary>
    private void SetNameText()
    {
        string talentName = talent.GetName();
        string text = "";
        if (talentName.Length > 0)
        {
            text += talentName[0];
        }
        if (talentName.Length > 1 + textOffset)
        {
            text += talentName[1 + textOffset];
        }
        else if (talentName.Length > 1)
        {
            text += talentName[1];
        }
        nameText.text = text;
        // The object name is also used as the tooltip title in OnHover.
        gameObject.name = talent.GetName() + " " + LocalisationSystem.instance.GetString("Talent");
    }

    /// <summary>
    /// The guard stops the cost being taken twice. The joiners' sortingOrder is raised in
    /// UpdateLearntTalent and lowered in UpdateUnlearntTalent, so a restored talent stays paired.
    /// </summary>
    public void LearnTalent()
    {
        if (!learnt)
        {
            UpdateLearntTalent();
            SkillPointSystem.instance.SkillPoints -= talent.cost;
        }
    }

    /// <summary>
    /// Mirrors LearnTalent: the cost is refunded only when the talent was learnt, so a repeated
    /// call refunds nothing.
    /// </summary>
    public void UnlearnTalent()
    {
        if (learnt)
        {
            UpdateUnlearntTalent();
            SkillPointSystem.instance.SkillPoints += talent.cost;
        }
    }

    public void SetUp()
    {
        if (!setUpDone)
        {
            // The renderer is cached only here, so the visual updates fail if SetUp has not run
            // first.
            spriteRenderer = GetComponent<SpriteRenderer>();
            setUpDone = true;
            TalentUI.instance.OnUIOpen += CheckTalentLearnt;
            TalentUI.instance.OnUIOpen += UpdateVisual;
            SkillPointSystem.instance.OnSkillPointsChanged += UpdateVisual;
            // Reconciling with the saved IDs first lets UpdateVisual draw the correct state
            // straight away.
            CheckTalentLearnt();
            UpdateVisual();
        }
    }

    /// <summary>
    /// Always returns true. The checks run in order: an already learnt talent does nothing, then
    /// the cost is checked, then the parents.
    /// </summary>
    public bool MouseUp()
    {
        if (learnt)
        {
            return true;
        }
        // Cost is checked before the parents, so a talent that is both unaffordable and locked
        // shows the skill-point error.
        if (talent.cost > SkillPointSystem.instance.SkillPoints)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Not enough skill points"));
            return true;
        }
        if (parents == null || parents.Length == 0)
        {
            LearnTalent();
            Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f, 1f);
            return true;
        }
        // One learnt parent is enough; the other parents need not be learnt.
        for (int i = 0; i < parents.Length; i++)
        {
            if (parents[i].learnt)
            {
                LearnTalent();
                Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f, 1f);
                return true;
            }
        }
        SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Parent tech not learnt"));
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }

    /// <summary>
    /// The tooltip body lists every unlocked recipe and then every unlocked crop, one per line.
    /// </summary>
    public bool OnHover()
    {
        ItemTooltip.instance.Visible = true;
        TooltipInfo info = default(TooltipInfo);
        info.toolTipTitle = gameObject.name;
        string text = "";
        foreach (Recipe recipe in talent.recipes)
        {
            text = text + recipe.GetName() + "\n";
        }
        foreach (Crop crop in talent.crops)
        {
            text = text + crop.GetName() + "\n";
        }
        info.mainBody = text;
        ItemTooltip.instance.FillTooltipInfo(info);
        return true;
    }

    public void OffHover()
    {
        ItemTooltip.instance.Visible = false;
    }

    /// <summary>
    /// Changes no skill points, so CheckTalentLearnt can use it to restore a saved talent without
    /// charging for it again; LearnTalent takes the cost itself.
    /// </summary>
    private void UpdateLearntTalent()
    {
        learnt = true;
        TalentUI.instance.talentsLearntID.Add(talent.id);
        foreach (Recipe recipe in talent.recipes)
        {
            TalentAdditions.instance.knownRecipes.Add(recipe);
        }
        foreach (Crop crop in talent.crops)
        {
            FarmingManager.instance.knownCrops.Add(crop);
        }
        foreach (SpriteRenderer joiner in joinersParent.GetComponentsInChildren<SpriteRenderer>()) joiner.sortingOrder++;
        UpdateLearntVisual();
    }

    private void UpdateLearntVisual()
    {
        spriteRenderer.sprite = learntSprite;
        physicalText.gameObject.SetActive(false);
        mentalText.gameObject.SetActive(false);
        natureText.gameObject.SetActive(false);
        foreach (SpriteRenderer joiner in joinersParent.GetComponentsInChildren<SpriteRenderer>())
        {
            joiner.color = TalentUI.instance.joinerAvailableColor;
        }
    }

    /// <summary>
    /// Gives no refund here; UnlearnTalent adds the cost back after calling this.
    /// </summary>
    private void UpdateUnlearntTalent()
    {
        learnt = false;
        TalentUI.instance.talentsLearntID.Remove(talent.id);
        foreach (Recipe recipe in talent.recipes)
        {
            TalentAdditions.instance.knownRecipes.Remove(recipe);
        }
        foreach (Crop crop in talent.crops)
        {
            FarmingManager.instance.knownCrops.Remove(crop);
        }
        foreach (SpriteRenderer joiner in joinersParent.GetComponentsInChildren<SpriteRenderer>()) joiner.sortingOrder--;
        UpdateUnlearntVisual();
    }

    private void UpdateUnlearntVisual()
    {
        // With no parents, or a learnt parent, cost alone decides whether the sprite is
        // unavailable.
        spriteRenderer.sprite = (IsUnavailable() ? unavailableSprite : unlearntSprite);
        physicalText.gameObject.SetActive(true);
        mentalText.gameObject.SetActive(true);
        natureText.gameObject.SetActive(true);
        foreach (SpriteRenderer joiner in joinersParent.GetComponentsInChildren<SpriteRenderer>())
        {
            joiner.color = TalentUI.instance.JoinerUnavailableColor;
        }
    }

    /// <summary>
    /// parentsAllow is true when there is no parent or any parent is learnt, as MouseUp accepts.
    /// </summary>
    private bool IsUnavailable()
    {
        // Starts true only when the parents array is empty; otherwise a single learnt parent sets
        // it.
        bool parentsAllow = parents.Length == 0;
        foreach (TalentSlotUI parent in parents)
        {
            if (parent.learnt)
            {
                parentsAllow = true;
                break;
            }
        }
        // For example, two parents with neither learnt make the slot unavailable whatever the
        // points.
        return !parentsAllow || talent.cost > SkillPointSystem.instance.SkillPoints;
    }

    /// <summary>
    /// At most one branch does anything per call. The first runs only when the ID is present, and
    /// after it learnt is true, so the second condition is false.
    /// </summary>
    private void CheckTalentLearnt()
    {
        if (!learnt && TalentUI.instance.talentsLearntID.Contains(talent.id))
        {
            UpdateLearntTalent();
        }
        if (learnt && !TalentUI.instance.talentsLearntID.Contains(talent.id))
        {
            UpdateUnlearntTalent();
        }
    }

    /// <summary>
    /// Removes the three handlers added in SetUp, so events raised after this slot is destroyed do
    /// not reach it.
    /// </summary>
    private void OnDestroy()
    {
        TalentUI.instance.OnUIOpen -= CheckTalentLearnt;
        TalentUI.instance.OnUIOpen -= UpdateVisual;
        SkillPointSystem.instance.OnSkillPointsChanged -= UpdateVisual;
    }
}
