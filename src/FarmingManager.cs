using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crops the player may plant: those set in the scene plus those added by learnt talents.
/// </summary>
public class FarmingManager : MonoBehaviour
{
    private static FarmingManager _instance;

    public List<Crop> knownCrops = new List<Crop>();

    public static FarmingManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FarmingManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }
}
