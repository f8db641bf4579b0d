using UnityEngine;

/// <summary>
/// The tool sprites in the player's hand. Each tool shows its own on the swing's ToolStart and hides
/// it on ToolEnd (events of the player's CharacterAnimator); they start hidden.
/// </summary>
public class HeldTools : MonoBehaviour
{
    private static HeldTools _instance;

    public GameObject mop;
    public GameObject sickle;
    public GameObject spadeRight;

    public static HeldTools instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<HeldTools>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        mop.SetActive(false);
        sickle.SetActive(false);
        spadeRight.SetActive(false);
    }
}
