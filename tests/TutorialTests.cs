/*
 * Checks the tutorial pop-ups: how game events queue them one at a time, that each is shown only
 * once, turning the tutorial off, and a pop-up that explains a refused action. Tutorial, Text and
 * Arrows read the manager, its box text through StandIn.Get, and the arrow objects under it. Hold
 * presses a key through InputStandIn for a number of frames, then runs two more frames so the
 * release is handled before the next assert. Play.Start with no arguments begins with the tutorial
 * on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Tutorial pop-ups (issue 17).
public class TutorialTests
{
    static TutorialManager Tutorial => TutorialManager.instance;
    static string Text => StandIn.Get<TMPro.TextMeshPro>(Tutorial, "tutorialBoxText").text;
    static int Arrows => Tutorial.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Arrow"));

    public static void Hold(string key, int frames)
    {
        InputStandIn.PressKey(key);
        Host.Program.Frames(frames);
        InputStandIn.ReleaseKey(key);
        Host.Program.Frames(2);
    }

    /// <summary>
    /// Presses space until nothing is maximised or left in the queue.
    /// </summary>
    static void CloseAll()
    {
        while (Tutorial.maximised || Tutorial.popUpQueue.Any()) Play.Input("key space");
    }

    [Fact]
    public void GameEventsQueueTheirPopUpsOneAtATimeAndOnlyOnce()
    {
        Play.Start();
        Assert.Equal("Welcome to your tavern! These tips will help you get started.", Text);
        // A maximised pop-up pauses the game with a time scale of 0, and movement keys do nothing
        // while it is up.
        Assert.Equal(0, Time.timeScale);
        Vector3 start = Host.Scene.Player.transform.position;
        Hold("d", 5);   // keys are off while a pop-up is up
        Assert.Equal(start, Host.Scene.Player.transform.position);

        // Space minimises the pop-up and time runs again. Moving then raises the movement hint,
        // which points one arrow.
        Play.Input("key space");
        Assert.Equal((false, 1f), (Tutorial.maximised, Time.timeScale));
        Hold("d", 5);
        Assert.True(Tutorial.maximised);
        Assert.Contains("W/S/A/D", Text);
        Assert.Contains(">B</color> to enter build mode", Text);
        Assert.Equal(1, Arrows);

        Play.Input("key space");
        Assert.Equal(0, Arrows);
        Play.Input("key b");
        Assert.Equal("This is build mode. Click a piece of furniture to select it.", Text);
        // The seen ids are sorted before comparing, so the check does not depend on the order they
        // are stored in.
        Assert.Equal(new[] { 1, 2, 3 }, CommonReferences.instance.seenPopUps.OrderBy(i => i));

        // Space closes the build-mode pop-up. B leaves build mode and B enters it again, and the
        // second entry raises no pop-up because that one was already seen.
        Play.Input("key space", "key b", "key b");
        Assert.True(BuildMode.instance.Active);
        Assert.False(Tutorial.maximised);
        Assert.Empty(Tutorial.popUpQueue);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TurningTheTutorialOffAsksFirstThenNothingIsQueued()
    {
        Play.Start();
        Play.Input("key space", "key escape");
        YesNoDialogueUI dialogue = SpriteUI.instance.yesNoDialogue;
        Transform off = Host.Scene.PauseMenu.transform.Find("Content/Disable tutorial");
        SaveTests.Click(off);
        Assert.Equal((true, "Turn the tutorial off?"), (dialogue.Open, dialogue.boxText.text));
        // No keeps the tutorial on. The handler is attached only afterwards, so it reports just
        // the Yes change, as false.
        SaveTests.Click(dialogue.noButton.transform);
        Assert.True(Tutorial.TutorialEnabled);
        bool? told = null;
        Tutorial.OnTutorialEnabledChanged += on => told = on;
        SaveTests.Click(off);
        SaveTests.Click(dialogue.yesButton.transform);
        Assert.False(Tutorial.TutorialEnabled);
        Assert.False(told);

        // With the tutorial off, moving and entering build mode queue nothing, and only the
        // welcome's id 1 is recorded.
        Play.Input("key escape");
        Hold("d", 5);
        Play.Input("key b");
        Assert.True(BuildMode.instance.Active);
        Assert.False(Tutorial.maximised);
        Assert.Equal(new[] { 1 }, CommonReferences.instance.seenPopUps);
    }

    [Fact]
    public void FurnitureStaysWhileTheTavernIsOpenAndAPopUpSaysWhy()
    {
        Play.Start();
        // Space dismisses the welcome and O opens the tavern. CloseAll clears whatever pop-ups
        // opening the tavern and entering build mode raise.
        Play.Input("key space", "key o");
        CloseAll();
        Play.Input("key b");
        CloseAll();
        // Right-clicking a table while the tavern is open picks nothing up and shows the
        // explaining pop-up.
        SaveTests.Click(Host.Scene.Tables[0].transform, "rclick");
        Assert.Null(BuildMode.instance.Held);
        Assert.Equal("Close the tavern before moving large items.", Text);
    }

    [Fact]
    public void AfterTheRoadSignsHintTheNextHintStaysInTheClosedPanel()
    {
        Play.Start();
        Play.Input("key space");
        GameObject box = Tutorial.transform.Find("Box").gameObject;
        SaveTests.Click(box.transform.Find("Close"));           // the panel is closed
        Assert.False(box.activeSelf);
        Object.FindObjectOfType<PopUpTrigger>().ShowPopUp();    // as walking past the sign does
        // Space while the panel is closed leaves it closed, so the sign's hint does not bring it
        // back.
        Play.Input("key space");
        Assert.False(box.activeSelf);

        Hold("d", 5);                                           // the movement hint
        Assert.Contains("W/S/A/D", Text);
        Play.Input("key space");
        // The movement hint, which follows, does show the panel again.
        Assert.True(box.activeSelf);
    }
}
