using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The talent tree window. Its TalentSlotUIs learn talents; talentsLearntID is the list they sync
/// with whenever the window opens.
/// </summary>
public class TalentUI : UISoloWindow
{
    private static TalentUI _instance;

    public static TalentUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TalentUI>();
            }

            return _instance;
        }
    }

    public TabUI currentSelectedTab;
    public Color joinerAvailableColor = Color.white;
    public Color JoinerUnavailableColor = new Color(0.4f, 0.4f, 0.4f, 1f);
    public HashSet<int> talentsLearntID = new HashSet<int>();

    [SerializeField] private MiscSetup miscSetup;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Every slot, hidden tabs included, is set up once the window exists.
        miscSetup.SetUpTalents();
    }
}
