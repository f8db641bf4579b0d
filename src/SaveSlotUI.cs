/*
 * SaveSlotUI shows one save file as a slot. Assigning SaveFileName parses the file name into the
 * innkeeper, tavern and date texts. Mouse-up and the cross button pass that file name to whatever
 * handlers are attached to OnSaveClicked or OnCrossClicked. The hover text reads load or override
 * depending on whether SaveUI is loading.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveSlotUI : MonoBehaviour, IInteractable, IHoverable
{
    private string saveFileName;
    /// <summary>
    /// Both start as empty lambdas, so invoking them with no subscribers does not throw.
    /// </summary>
    public Action<string> OnSaveClicked = (string a) => { };
    public Action<string> OnCrossClicked = (string a) => { };

    [SerializeField] private TextMeshPro innkeeperNameText;
    [SerializeField] private TextMeshPro tavernNameText;
    [SerializeField] private TextMeshPro gameDateText;

    public void CrossClicked()
    {
        OnCrossClicked(saveFileName);
    }

    public bool MouseUp()
    {
        OnSaveClicked(saveFileName);
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }

    public bool OnHover()
    {
        MouseContext.instance.LeftMouseText = SaveUI.instance.loading ? LocalisationSystem.instance.GetString("Load save") : 
                                                                        LocalisationSystem.instance.GetString("Override save");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
    }

    public string SaveFileName
    {
        get
        {
            return saveFileName;
        }

        set
        {
            // example save name = save_Innkeeper_Tavern_20_1_1712

            saveFileName = value;
            // Indices 1 to 5 are read, so a name with fewer than six underscore-separated parts
            // throws IndexOutOfRangeException; the example name shows Day 20, Month 1, Year 1712
            // with the words localised.
            string[] splitSaveName = saveFileName.Split('_');

            innkeeperNameText.text = splitSaveName[1];
            tavernNameText.text = splitSaveName[2];
            gameDateText.text = LocalisationSystem.instance.GetString("Day") + " " + splitSaveName[3] + ", " +
                                LocalisationSystem.instance.GetString("Month") + " " + splitSaveName[4] + ", " +
                                LocalisationSystem.instance.GetString("Year") + " " + splitSaveName[5];
        }
    }
}
