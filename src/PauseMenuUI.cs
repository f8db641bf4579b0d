using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The settings window, opened with its key: sound and music volume sliders (stored through
/// Options, shown at their saved levels on opening), key bindings and language.
/// </summary>
public class PauseMenuUI : UIWindow
{
    private static PauseMenuUI _instance;

    public static PauseMenuUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PauseMenuUI>();
            }

            return _instance;
        }
    }

    // Raised before the scene is left, so listeners can drop their input delegates.
    public Action OnBeforeSceneReload = delegate { };

    [SerializeField] private VolumeSliderUI sfxSlider;
    [SerializeField] private VolumeSliderUI musicSlider;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();

        sfxSlider.OnLevelChanged += level => Options.SfxLevel = level;
        musicSlider.OnLevelChanged += level => Options.MusicLevel = level;
    }

    protected override void OpenUI()
    {
        if (open) return;

        sfxSlider.Level = Options.SfxLevel;
        musicSlider.Level = Options.MusicLevel;
        base.OpenUI();
    }

    /// <summary>
    /// The title screen is scene 0.
    /// </summary>
    public void GoToTitleScreen()
    {
        OnBeforeSceneReload();
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
