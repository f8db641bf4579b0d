/*
 * Fades two crowd loops in step with the tavern's customer count, mutes both whenever the player
 * is elsewhere, and picks random clips each time the tavern opens. The quiet source is on this
 * object and the crowded one is set in the inspector. Both start at zero volume and change only
 * when a customer enters or leaves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class TavernAmbienceController : MonoBehaviour
{
    private AudioSource smallCrowdSource;

    [SerializeField]
    private AudioSource crowdedSource;

    private float currentSmallCrowdVolume;

    private Coroutine smallCrowdFadingCoroutine;

    private float currentCrowdVolume;

    private Coroutine crowdFadingCoroutine;

    private void Awake()
    {
        smallCrowdSource = GetComponent<AudioSource>();
        PlayerController.instance.OnLocationChanged += delegate(Locations location)
        {
            smallCrowdSource.mute = location != Locations.Tavern;
        };
        PlayerController.instance.OnLocationChanged += delegate(Locations location)
        {
            crowdedSource.mute = location != Locations.Tavern;
        };
        TavernManager.instance.OnTavernOpen += SetClips;
        crowdedSource.volume = 0f;
        smallCrowdSource.volume = 0f;
    }

    private void SetAmbience()
    {
        int count = TavernManager.instance.customers.Count;
        // Mathf.Lerp clamps t to 0..1. With 10 customers the small crowd gets 0.4 and the crowded
        // t is negative, so it gets 0. With 20 customers they get 0.8 and 0.2, and both reach 0.8
        // from 35 customers.
        currentSmallCrowdVolume = Mathf.Lerp(0f, 0.8f, Mathf.Min(count / 20f, 1f));
        currentCrowdVolume = Mathf.Lerp(0f, 0.8f, Mathf.Min((count - 15) / 20f, 1f));
        // Any fade still running is stopped so two fades never drive one source. The new fade
        // starts from the current, part-faded volume.
        if (crowdFadingCoroutine != null)
        {
            StopCoroutine(crowdFadingCoroutine);
        }
        crowdFadingCoroutine = StartCoroutine(Sound.instance.FadeVolume(crowdedSource, crowdedSource.volume, currentCrowdVolume, 5f, null));
        if (smallCrowdFadingCoroutine != null)
        {
            StopCoroutine(smallCrowdFadingCoroutine);
        }
        smallCrowdFadingCoroutine = StartCoroutine(Sound.instance.FadeVolume(smallCrowdSource, smallCrowdSource.volume, currentSmallCrowdVolume, 5f, null));
        if (!crowdedSource.isPlaying)
        {
            crowdedSource.Play();
        }
        if (!smallCrowdSource.isPlaying)
        {
            smallCrowdSource.Play();
        }
    }

    private void SetClips()
    {
        smallCrowdSource.clip = Utils.RandomArray(Sound.instance.tavernAmbienceSmall);
        crowdedSource.clip = Utils.RandomArray(Sound.instance.tavernAmbienceCrowded);
    }

    private void OnEnable()
    {
        TavernManager.instance.OnCustomerEnterTavern += SetAmbience;
        TavernManager.instance.OnCustomerLeaveTavern += SetAmbience;
    }

    private void OnDisable()
    {
        // The null check covers the manager being destroyed before this object, as can happen when
        // the scene unloads.
        if (TavernManager.instance != null)
        {
            TavernManager.instance.OnCustomerEnterTavern -= SetAmbience;
            TavernManager.instance.OnCustomerLeaveTavern -= SetAmbience;
        }
    }
}
