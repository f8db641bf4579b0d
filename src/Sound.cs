using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the game's clips. Nothing plays while blockSound holds an entry (First blocks it until
/// the scene has started).
/// </summary>
public class Sound : MonoBehaviour
{
    private static Sound _instance;

    public static Sound instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Sound>();
            }

            return _instance;
        }
    }

    public AudioMixer audioMixer;
    public List<Object> blockSound = new List<Object>();

    // Game sounds play through sfxSource, interface sounds through uiSource; the loops are the
    // music and ambience sources that pop-ups pause.
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioSource uiSource;
    [SerializeField] private AudioSource[] loopSources;

    public AudioClip[] uiClickPos, uiClickNeg, uiWindowOpen, uiWindowClose;
    public AudioClip[] questComplete, newQuest;
    public AudioClip[] musicLoop, musicOneShot;
    public AudioClip[] tavernAmbienceSmall, tavernAmbienceCrowded;
    public AudioClip[] stepsDirt, stepsGrass, stepsWood;
    public AudioClip[] happyCustomer, unhappyCustomer, exclaim, deskBell;
    public AudioClip[] openDoor, closeDoor, doorKnock;
    public AudioClip[] mopHit, hoe, shovel, waterSplash, addFuel, catAngry;
    [SerializeField] private AudioClip[] openWood, openMetal, openFermenter;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Mixer level in decibels for a volume level of 0..10: 10 is 0 dB, 5 about -6 dB, 0 silent.
    /// </summary>
    public static float LevelToDB(int level)
    {
        if (level <= 0) return -80f;
        return 20f * (float)Math.Log10(level / 10f);
    }

    /// <summary>
    /// One clip on the given source, or on the interface or game source. The emitter argument is
    /// not used: every sound here is 2D.
    /// </summary>
    public void PlayOneShot(AudioClip clip, bool ui = false, AudioSource source = null, Transform emitter = null, float volume = 1f, float pitch = 1f)
    {
        if (blockSound.Count > 0) return;

        if (source == null) source = ui ? uiSource : sfxSource;
        source.pitch = pitch;
        source.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Pitch is varied by up to pitchStrength either side of 1, so repeated sounds differ.
    /// </summary>
    public void PlayOneShotRandomPitch(AudioClip clip, bool ui = false, AudioSource source = null, Transform emitter = null, float volume = 1f, float pitchStrength = 0.1f)
    {
        PlayOneShot(clip, ui, source, emitter, volume, 1f + Random.Range(-pitchStrength, pitchStrength));
    }

    public void Play(AudioClip clip, AudioSource source)
    {
        if (blockSound.Count > 0) return;

        source.clip = clip;
        source.Play();
    }

    public void PlayOpenSound(OpenSound openSound)
    {
        AudioClip[] clips = openSound == OpenSound.Metal ? openMetal : openSound == OpenSound.Fermenter ? openFermenter : openWood;
        PlayOneShotRandomPitch(Utils.RandomArray(clips));
    }

    /// <summary>
    /// Moves the volume from start to end over duration seconds of game time, then calls onComplete.
    /// </summary>
    public IEnumerator FadeVolume(AudioSource source, float startVolume, float endVolume, float duration, Action onComplete = null)
    {
        float time = 0f;
        while (time < duration)
        {
            source.volume = Mathf.Lerp(startVolume, endVolume, time / duration);
            time += Time.deltaTime;
            yield return null;
        }

        source.volume = endVolume;
        onComplete?.Invoke();
    }

    /// <summary>
    /// Pausing leaves each source's own mute (set by location) alone.
    /// </summary>
    public void MuteLoops()
    {
        foreach (AudioSource source in loopSources) source.Pause();
    }

    public void UnmuteLoops()
    {
        foreach (AudioSource source in loopSources) source.UnPause();
    }
}
