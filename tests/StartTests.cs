using System;
using UnityEngine;
using Xunit;

/// <summary>
/// J0: the host's start-up, and the mouse and key dispatch the jobs run through.
/// </summary>
public class StartTests
{
    /// <summary>Moves the mouse onto the object and clicks there ("click" or "rclick").</summary>
    internal static void Click(Component c, string button = "click") => Click(c.transform.position, button);

    internal static void Click(Vector3 p, string button = "click") => Play.Input(Move(p), button);

    internal static string Move(Vector3 p) => FormattableString.Invariant($"move {p.x} {p.y}");

    [Fact]
    public void AnUnknownKeyNameIsReportedAndTheNextLinesRun()
    {
        Play.Start(tutorials: false);
        var log = new System.Collections.Generic.List<string>();
        StandIn.Output = log.Add;
        Play.Input("key left", "press left", "key i");
        Assert.Equal(new[] { "unknown input: key left", "unknown input: press left" }, log);
        Assert.True(Host.Scene.InventoryUI.Open);
    }

    [Fact]
    public void StartUpUnblocksSoundLoadsLevelsWelcomesOnceAndDispatchesClicks()
    {
        Play.Start();
        PlayerPrefs.SetInt("sfxLevel", 3);
        PlayerPrefs.SetInt("musicLevel", 8);
        PlayerPrefs.Save();

        // the next start reads the saved levels
        Host.Scene.Build();
        Assert.Single(Sound.instance.blockSound);   // First holds it until Last.Start
        int popUps = 0;
        TutorialManager.instance.OnPopUp += () => popUps++;
        Host.Program.Frames(3);

        Assert.Empty(Sound.instance.blockSound);
        Assert.Equal((3, 8), (Options.SfxLevel, Options.MusicLevel));
        Host.Scene.Mixer.GetFloat("SFXVolume", out float sfx);
        Host.Scene.Mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal((Sound.LevelToDB(3), Sound.LevelToDB(8)), (sfx, music));

        Assert.True(GameManager.instance.WorldLoaded);
        Assert.Equal(1, popUps);
        Assert.Equal(LocalisationSystem.instance.GetString("tutorialPopUp0"), StandIn.Get<TMPro.TextMeshPro>(TutorialManager.instance, "tutorialBoxText").text);
        Assert.Equal(0, Time.timeScale);                 // the pop-up holds the game...
        Play.Input("key b");
        Assert.False(BuildMode.instance.Active);         // ...and the keyboard actions
        Play.Input("key space");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(TutorialManager.instance.popUpQueue);

        // a click at a SpriteButton reaches its OnInteract (the reputation button opens the rewards)
        Click(Host.Scene.ToolbarButton);
        Assert.True(StandIn.Get<GameObject>(Host.Scene.RepRewards, "content").activeSelf);
        Assert.Empty(StandIn.Errors);
    }
}
