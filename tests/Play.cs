using System.IO;
using UnityEngine;

/// <summary>
/// Starts the host's scene for a test, with saves and PlayerPrefs in a fresh temporary folder, and drives it.
/// </summary>
public static class Play
{
    /// <summary>Builds the scene and steps the first frames; without tutorials the welcome pop-up is closed and
    /// pop-ups are turned off, so game time runs.</summary>
    public static void Start(bool tutorials = true)
    {
        string folder = Path.Combine(Path.GetTempPath(), "tavern-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        PlayerPrefs.path = Path.Combine(folder, "PlayerPrefs.txt");
        Random.InitState(1);
        Host.Scene.Build();
        Host.Program.Frames(3);
        if (tutorials) return;
        Input("key space");
        TutorialManager.instance.DisableTutorial();
        Host.Program.Frames(1);
    }

    /// <summary>Applies host input lines, e.g. Play.Input("move 1 2", "click").</summary>
    public static void Input(params string[] lines)
    {
        foreach (string line in lines) Host.Program.Apply(line);
    }

    public static void Wait(float seconds) => Host.Program.Apply("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
}
