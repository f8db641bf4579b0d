/*
 * Tracks three kinds of experience (physical, mental, nature) and the skill points earned from
 * them, keeping their bars and point texts in step. Rewards enter through SpawnExpGems, which
 * spawns up to three gems. Each gem flies toward the player in a coroutine, and only on arrival
 * does AddExp carry the experience into whole points and leftover progress. Setting SkillPoints or
 * any progress property refreshes the matching UI, and setting SkillPoints also raises
 * OnSkillPointsChanged.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Turns experience into skill points: every expPerSkillPoint experience of one kind gives one
/// point of that kind. Experience arrives as gems that fly from where they spawn to the player.
/// </summary>
public class SkillPointSystem : MonoBehaviour
{
    private static SkillPointSystem _instance;

    public static SkillPointSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SkillPointSystem>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The empty default handler lets the event be raised with no subscribers.
    /// </summary>
    public Action OnSkillPointsChanged = delegate { };

    /// <summary>
    /// Serialized, so a starting point count can be set in the inspector.
    /// </summary>
    [SerializeField] private SkillPoints skillPoints = new SkillPoints(0, 0, 0);
    [SerializeField] private int expPerSkillPoint = 100;

    [SerializeField] private SkillProgressUI physicalProgressUI;
    [SerializeField] private SkillProgressUI mentalProgressUI;
    [SerializeField] private SkillProgressUI natureProgressUI;

    [SerializeField] private TextMeshPro physicalPointsText;
    [SerializeField] private TextMeshPro mentalPointsText;
    [SerializeField] private TextMeshPro naturePointsText;

    /// <summary>
    /// Gem prefabs indexed by SkillType (physical, mental, nature).
    /// </summary>
    [SerializeField] private GameObject[] expGemPrefabs;
    [SerializeField] private float gemSpeed = 3f;

    /// <summary>
    /// Leftover experience toward the next point of each kind, kept below expPerSkillPoint by
    /// AddExp.
    /// </summary>
    private int physicalExpProgress;
    private int mentalExpProgress;
    private int natureExpProgress;

    public SkillPoints SkillPoints
    {
        get => skillPoints;
        set
        {
            skillPoints = value;
            UpdatePointsText();
            OnSkillPointsChanged();
        }
    }

    public int PhysicalExpProgress
    {
        get => physicalExpProgress;
        // The float cast avoids integer division: 45 of 100 gives a bar of 0.45, not 0.
        set { physicalExpProgress = value; physicalProgressUI.SetExpBar((float)value / expPerSkillPoint); }
    }

    public int MentalExpProgress
    {
        get => mentalExpProgress;
        set { mentalExpProgress = value; mentalProgressUI.SetExpBar((float)value / expPerSkillPoint); }
    }

    public int NatureExpProgress
    {
        get => natureExpProgress;
        set { natureExpProgress = value; natureProgressUI.SetExpBar((float)value / expPerSkillPoint); }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        // Reassigning each value through its property pushes the initial progress to the bars,
        // which the fields alone would not do.
        PhysicalExpProgress = physicalExpProgress;
        MentalExpProgress = mentalExpProgress;
        NatureExpProgress = natureExpProgress;
        UpdatePointsText();
    }

    /// <summary>
    /// One gem per kind of experience in exp, carrying that whole amount.
    /// </summary>
    public void SpawnExpGems(SkillPoints exp, Vector3 position)
    {
        SpawnExpGem(SkillType.Physical, exp.physical, position);
        SpawnExpGem(SkillType.Mental, exp.mental, position);
        SpawnExpGem(SkillType.Nature, exp.nature, position);
    }

    private void SpawnExpGem(SkillType type, int amount, Vector3 position)
    {
        // Zero or negative amounts spawn no gem and give no experience.
        if (amount <= 0) return;

        // Jitters each gem by up to 0.2 in x and y, so the gems from one spawn do not sit on top
        // of each other.
        Vector3 offset = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        GameObject gem = Instantiate(expGemPrefabs[(int)type], position + offset, Quaternion.identity);
        // The coroutine runs on this manager rather than on the gem, so it keeps going as long as
        // this object stays active.
        StartCoroutine(MoveGemToPlayer(gem, type, amount));
    }

    /// <summary>
    /// The gem follows the player and gives its experience once it reaches them.
    /// </summary>
    private IEnumerator MoveGemToPlayer(GameObject gem, SkillType type, int amount)
    {
        // The gem chases the player's current position, not the position at spawn, because the
        // target is re-read each frame.
        Vector3 target = PlayerController.instance.transform.position;

        // MoveTowards never overshoots, so the gem closes in at gemSpeed units per second. At
        // speed 3, a gem 3 units away arrives after about one second. A gem spawned within 0.05 of
        // the player gives its experience at once.
        while (Vector3.Distance(gem.transform.position, target) > 0.05f)
        {
            yield return null;
            target = PlayerController.instance.transform.position;
            gem.transform.position = Vector3.MoveTowards(gem.transform.position, target, gemSpeed * Time.deltaTime);
        }

        Destroy(gem);
        AddExp(type, amount);
    }

    private void AddExp(SkillType type, int amount)
    {
        // Surplus carries over. With 100 per point, progress 80 plus 250 makes 330, giving 3
        // points and leaving 30.
        int progress = GetProgress(type) + amount;
        int points = progress / expPerSkillPoint;
        SetProgress(type, progress % expPerSkillPoint);

        if (points > 0)
        {
            // The compound assignment goes through the SkillPoints setter, so the texts update and
            // OnSkillPointsChanged fires once for all points gained.
            SkillPoints += new SkillPoints(type == SkillType.Physical ? points : 0, type == SkillType.Mental ? points : 0, type == SkillType.Nature ? points : 0);
        }
    }

    private int GetProgress(SkillType type)
    {
        // Any type other than Physical or Mental is treated as Nature, here and in SetProgress.
        return type == SkillType.Physical ? PhysicalExpProgress : type == SkillType.Mental ? MentalExpProgress : NatureExpProgress;
    }

    private void SetProgress(SkillType type, int progress)
    {
        if (type == SkillType.Physical) PhysicalExpProgress = progress;
        else if (type == SkillType.Mental) MentalExpProgress = progress;
        else NatureExpProgress = progress;
    }

    private void UpdatePointsText()
    {
        physicalPointsText.text = skillPoints.physical.ToString();
        mentalPointsText.text = skillPoints.mental.ToString();
        naturePointsText.text = skillPoints.nature.ToString();
    }
}
