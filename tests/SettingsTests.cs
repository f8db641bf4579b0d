/*
 * Drives the pause menu's settings through scripted input and checks that each change lands in
 * stored preferences, the audio mixer and the on-screen widgets together. Every test starts a game
 * without tutorials and first presses escape, because the sliders, key binding, language buttons
 * and credits are all found under the pause menu. Click and Move come from StartTests through the
 * static using. Most tests end by asserting that StandIn.Errors is empty, so any error logged
 * along the way fails them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static StartTests;

/// <summary>
/// J15: the settings window: volume sliders, key binding, language.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void RaisingTheSfxSliderTwiceStoresSevenAndSetsTheMixer()
    {
        Play.Start(tutorials: false);
        Play.Input("key escape");
        Assert.True(Host.Scene.PauseMenu.Open);
        // Five fills are lit before any click, so two clicks on Up must give seven (5 + 2 = 7):
        // each click is one step.
        Assert.Equal(5, Host.Scene.SfxSlider.fills.Count(f => f.activeSelf));   // shows the level set at start

        var up = Host.Scene.SfxSlider.transform.Find("Up");
        Click(up);
        Click(up);

        Assert.Equal(7, PlayerPrefs.GetInt("sfxLevel"));
        Host.Scene.Mixer.GetFloat("SFXVolume", out float db);
        Assert.Equal(Sound.LevelToDB(7), db);
        Assert.Equal(7, Host.Scene.SfxSlider.fills.Count(f => f.activeSelf));
        // The music level is still 5, so the SFX buttons change only their own preference key.
        Assert.Equal(5, PlayerPrefs.GetInt("musicLevel"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void HoldingASliderButtonRepeatsWithinZeroToTen()
    {
        Play.Start(tutorials: false);
        Play.Input("key escape");
        var slider = Host.Scene.MusicSlider;
        // Holding Up from the starting level must stop at 10 rather than run past it, and
        // Options.MusicLevel must report the clamped value.
        Play.Input(Move(slider.transform.Find("Up").position), "hold");
        Assert.Equal(10, Options.MusicLevel);
        // Two holds on Down from 10 must stop at 0, the lower bound. At that level the mixer reads
        // -80 dB and no fill is lit.
        Play.Input(Move(slider.transform.Find("Down").position), "hold", "hold");
        Assert.Equal(0, PlayerPrefs.GetInt("musicLevel"));
        Host.Scene.Mixer.GetFloat("MusicVolume", out float db);
        Assert.Equal(-80f, db);
        Assert.All(slider.fills, f => Assert.False(f.activeSelf));
    }

    [Fact]
    public void RebindingBuildModeMakesTheNewKeyToggleIt()
    {
        Play.Start(tutorials: false);
        Play.Input("key escape");
        Keybinds bind = Host.Scene.BuildModeKeybind;
        Click(bind.transform.Find("Button"));
        Assert.Equal("Press any key", bind.keyText.text);   // the prompt stays while it waits
        // N is taken as the new key. The escape that follows is no longer captured by the binding,
        // so it closes the pause menu.
        Play.Input("key n", "key escape");
        Assert.Equal("N", bind.keyText.text);
        Assert.False(Host.Scene.PauseMenu.Open);

        // After the rebind, B no longer toggles build mode but N does, and the action's display
        // string names N.
        Play.Input("key b");
        Assert.False(BuildMode.instance.Active);
        Play.Input("key n");
        Assert.True(BuildMode.instance.Active);
        Assert.Contains("N", Utils.GetDisplayString(BuildMode.instance.buildModeAction, false));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ChoosingTheSecondLanguageChangesTextsOnTheirNextEnable()
    {
        Play.Start(tutorials: false);
        // CurrentLanguage outlives the test, so the finally block puts English back for the tests
        // that run after it.
        try
        {
            Play.Input("key escape");
            TextMeshPro title = Host.Scene.SampleText.GetComponent<TextMeshPro>();
            Assert.Equal("Settings", title.text);

            Click(Host.Scene.LanguageButtons[1]);
            Assert.Same(Host.Assets.French, LocalisationSystem.CurrentLanguage);
            Assert.Equal("Settings", title.text);              // the text changes on its next enable
            // Closing and reopening the pause menu disables and re-enables the title, and that is
            // when it takes the French string and font.
            Play.Input("key escape", "key escape");
            Assert.Equal("Paramètres", title.text);
            Assert.Same(Host.Assets.French.textMeshProFont, title.font);
            Assert.Equal("Trop loin", LocalisationSystem.instance.GetString("Too far away"));
            // An unknown key returns null, not the key itself.
            Assert.Null(LocalisationSystem.instance.GetString("no such key"));
        }
        finally { LocalisationSystem.CurrentLanguage = Host.Assets.English; }
    }

    [Fact]
    public void TheCreditsOpenAndTheirLinkOpensItsPage()
    {
        Play.Start(tutorials: false);
        Play.Input("key escape");
        Transform content = Host.Scene.PauseMenu.transform.Find("Content"), credits = content.Find("Credits");
        Click(content.Find("Show credits"));
        // Opening the credits opens no page. Only the click on the link records exactly one URL in
        // StandIn.OpenedUrls.
        Assert.Empty(StandIn.OpenedUrls);
        Click(credits.Find("Website"));
        Assert.Equal(new[] { "https://example.com/tavern" }, StandIn.OpenedUrls);
        Click(credits.Find("Close credits"));
        Assert.False(credits.gameObject.activeSelf);
    }
}
