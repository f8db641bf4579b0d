/*
 * On start, hides the item tooltip, turns on vsync and loads the saved sound levels; it also holds
 * the demo limits and a pass that sets up talent slots.
 */
using UnityEngine;
using UnityEngine.Events;

public class MiscSetup : MonoBehaviour
{
    public static bool isDemo = false;
    public static Day demoEndDay = Day.Wed;
    public static int maxDemoRep = 3;

    private void Start()
    {
        ItemTooltip.instance.Visible = false;

        QualitySettings.vSyncCount = 1;

        SetUpOptions();
    }

    /// <summary>
    /// If no level has been saved, both sound effects and music default to 5.
    /// </summary>
    private void SetUpOptions()
    {
        if (PlayerPrefs.HasKey("sfxLevel"))
            Options.SfxLevel = PlayerPrefs.GetInt("sfxLevel");
        else
            Options.SfxLevel = 5;

        if (PlayerPrefs.HasKey("musicLevel"))
            Options.MusicLevel = PlayerPrefs.GetInt("musicLevel");
        else
            Options.MusicLevel = 5;
    }

    public void SetUpTalents()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so hidden talent slots are set up
        // too.
        foreach (TalentSlotUI slot in Resources.FindObjectsOfTypeAll<TalentSlotUI>())
        {
            slot.SetUp();
        }
    }
}
