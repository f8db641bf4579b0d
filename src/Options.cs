/*
 * Holds the sound effect and music volume levels. Setting either level pushes its decibel value to
 * the matching audio mixer parameter and stores the level in PlayerPrefs.
 */
using UnityEngine;

public static class Options
{
    static int sfxLevel;
    public static int SfxLevel
    {
        get
        {
            return sfxLevel;
        }
        set
        {
            sfxLevel = value;
            // The mixer takes decibels, so the level is converted with Sound.LevelToDB first.
            Sound.instance.audioMixer.SetFloat("SFXVolume", Sound.LevelToDB(sfxLevel));
            PlayerPrefs.SetInt("sfxLevel", sfxLevel);
            // Save writes the preference right away instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }
    }

    static int musicLevel;
    public static int MusicLevel
    {
        get
        {
            return musicLevel;
        }
        set
        {
            musicLevel = value;
            Sound.instance.audioMixer.SetFloat("MusicVolume", Sound.LevelToDB(musicLevel));
            PlayerPrefs.SetInt("musicLevel", musicLevel);
            PlayerPrefs.Save();
        }
    }
}
