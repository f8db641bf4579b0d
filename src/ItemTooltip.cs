using TMPro;
using UnityEngine;

/// <summary>
/// The tooltip that follows the mouse: a title and a body, filled from an item instance or from any
/// TooltipInfo.
/// </summary>
public class ItemTooltip : MonoBehaviour
{
    private static ItemTooltip _instance;

    [SerializeField] private GameObject content;
    [SerializeField] private TextMeshPro titleText;
    [SerializeField] private TextMeshPro bodyText;
    // Offset from the mouse, so the tooltip does not sit under the cursor.
    [SerializeField] private Vector3 offset;

    private ItemInstance itemInstance;

    public ItemInstance ItemInstance
    {
        get => itemInstance;
        set
        {
            itemInstance = value;
            FillTooltipInfo(itemInstance.GetTooltipInfo());
        }
    }

    public bool Visible
    {
        get => content.activeSelf;
        set => content.SetActive(value);
    }

    public static ItemTooltip instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ItemTooltip>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void LateUpdate()
    {
        if (Visible)
            transform.position = CommonReferences.instance.mouseWorldPosition + offset;
    }

    public void FillTooltipInfo(TooltipInfo tooltipInfo)
    {
        titleText.text = tooltipInfo.toolTipTitle;
        bodyText.text = tooltipInfo.mainBody;
    }
}
