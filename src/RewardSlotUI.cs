/*
 * Shows one reputation reward slot: its number, plus a sprite and text material chosen by
 * comparing that number with the tavern's current milestone. Setting RepNumber redraws the slot.
 * Hovering fills and shows the shared tooltip with the reward's title and description, and leaving
 * hover hides it.
 */
using TMPro;
using UnityEngine;

public class RewardSlotUI : MonoBehaviour, IHoverable
{
    [SerializeField] private TextMeshPro repNumberText;
    [SerializeField] private int repNumber;
    [SerializeField] private Sprite currentRepSprite;
    [SerializeField] private Material learntFadedText;
    private Sprite defaultSprite;
    private SpriteRenderer spriteRenderer;
    private Material defaultTextMat;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultSprite = spriteRenderer.sprite;
        defaultTextMat = repNumberText.fontSharedMaterial;
    }

    private void Start()
    {
        // Assigning through the property runs UpdateUI after Awake has cached the default sprite
        // and material that UpdateUI falls back to.
        RepNumber = repNumber;
    }

    public int RepNumber
    {
        get => repNumber;
        set { repNumber = value; UpdateUI(); }
    }

    public bool OnHover()
    {
        TooltipInfo tooltipInfo = new TooltipInfo();

        // Slot numbers are 1-based, so slot 1 reads reward index 0.
        tooltipInfo.toolTipTitle = RepUnlocksManager.instance.allReputationRewards[repNumber - 1].GetTitle();
        tooltipInfo.mainBody = RepUnlocksManager.instance.allReputationRewards[repNumber - 1].GetDescription();

        ItemTooltip.instance.Visible = true;
        ItemTooltip.instance.FillTooltipInfo(tooltipInfo);

        return true;
    }

    public void OffHover()
    {
        ItemTooltip.instance.Visible = false;
    }

    private void UpdateUI()
    {
        repNumberText.text = $"{repNumber}";

        // With milestone 3, slot 4 gets the current sprite, slots 1 to 3 get faded text, and slots
        // 5 and up keep the defaults.
        if (repNumber == TavernReputation.instance.Milestone + 1)
        {
            spriteRenderer.sprite = currentRepSprite;
            repNumberText.fontSharedMaterial = defaultTextMat;
        }
        else
        {
            spriteRenderer.sprite = defaultSprite;

            if(repNumber < TavernReputation.instance.Milestone + 1)
            {
                repNumberText.fontSharedMaterial = learntFadedText;
            }
            else
            {
                repNumberText.fontSharedMaterial = defaultTextMat;
            }
        }
    }
}
