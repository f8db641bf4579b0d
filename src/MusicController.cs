/*
 * Alternates background music between a looping track and a one-shot clip on one AudioSource,
 * fading each in and out. FadeInNewClip flips the looping flag, picks a random clip from the
 * matching list and fades it in. A loop is faded out after 180 seconds, while a one-shot schedules
 * the next switch after its own length plus a delay. FadeOutClip also runs when a save load starts
 * fading out, and passes FadeInNewClip as the fade's callback.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{

    AudioSource source;
    /// <summary>
    /// Volume set on the AudioSource in the editor; every fade runs between zero and this value.
    /// </summary>
    float defaultVolume;
    float fadeTime;
    /// <summary>
    /// Starts at zero and becomes 45 seconds after the first one-shot is scheduled.
    /// </summary>
    float nextClipDelay;
    bool looping;
    float loopFadeTime = 15f;
    float clipFadeTime = 7f;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        defaultVolume = source.volume;
        fadeTime = 2f;

        SaveUI.instance.OnLoadFadeOutStart += FadeOutClip;
    }

    void FadeInNewClip()
    {
        // looping starts false, so the first call plays a loop track.
        looping = !looping;
        source.Stop();
        source.loop = looping;

        AudioClip clip;

        if (looping)
        {
            clip = Utils.RandomArray(Sound.instance.musicLoop);
            // fadeTime is used for this fade-in and for the next FadeOutClip.
            fadeTime = loopFadeTime;
            Invoke("FadeOutClip", 180f);
        }
        else
        {
            clip = Utils.RandomArray(Sound.instance.musicOneShot);
            fadeTime = clipFadeTime;
            Invoke("FadeInNewClip", clip.length + nextClipDelay);
            // Set after the Invoke, so the first one-shot waits only its own length and each later
            // one waits 45 seconds more.
            nextClipDelay = 45f;
        }

        Sound.instance.Play(clip, source);
        StartCoroutine(Sound.instance.FadeVolume(source, 0, defaultVolume, fadeTime));
    }

    void FadeOutClip()
    {
        // A pending clip change or fade-out is dropped; the fade-out starts the next clip.
        CancelInvoke();
        StartCoroutine(Sound.instance.FadeVolume(source, defaultVolume, 0, fadeTime, FadeInNewClip));
    }
}
