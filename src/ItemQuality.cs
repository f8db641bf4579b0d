using UnityEngine;

/// <summary>
/// Holds the quality badge sprites, one per Quality value in enum order.
/// </summary>
public class ItemQuality : MonoBehaviour
{
    private static ItemQuality _instance;

    [SerializeField] private Sprite[] qualitySprites;

    public static ItemQuality instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ItemQuality>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    public Sprite GetQualitySprite(Quality quality)
    {
        return qualitySprites[(int)quality];
    }
}
