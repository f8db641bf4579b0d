/*
 * Acts as one tab of the talent screen. A click hides the currently selected tab, raises this
 * tab's sprite to the selected sort order, shows its talents and records it as the selection, so
 * some tab must already be selected. Hovering shows a tooltip titled with the localised object
 * name.
 */
using UnityEngine;

public class TabUI : MonoBehaviour, IInteractable, IHoverable
{
    public int defaultSortOrder;
    public int selectedSortOrder;

    [SerializeField] private GameObject talentsParent;

	public void HideTab()
    {
        GetComponent<SpriteRenderer>().sortingOrder = defaultSortOrder;
        talentsParent.SetActive(false);
    }

    public bool MouseUp()
    {
        TalentUI.instance.currentSelectedTab.HideTab();
        GetComponent<SpriteRenderer>().sortingOrder = selectedSortOrder;
        talentsParent.SetActive(true);
        TalentUI.instance.currentSelectedTab = this;

        return true;
    }

	public bool MouseHold()
	{
		return true;
	}

	public bool OnHover()
	{
		ItemTooltip.instance.Visible = true;
		var tooltipInfo = new TooltipInfo()
		{
			toolTipTitle = LocalisationSystem.instance.GetString(gameObject.name),
			mainBody = ""
		};


        ItemTooltip.instance.FillTooltipInfo(tooltipInfo);


		return true;
	}

	public void OffHover()
	{
		ItemTooltip.instance.Visible = false;
	}
}
