/*
 * Hires and dismisses two staff members through one toggle button each. A hire instantiates the
 * prefab at a random road spawner and gives it a random appearance. It then sets the worker's root
 * and subscribes to its OnLeft. A dismissal only asks the worker to leave, and the stored
 * reference is cleared by that OnLeft callback. Until then the button keeps reading "Dismiss", and
 * clicking again repeats the leave request instead of hiring.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Staff window: hires or dismisses one barworker and one floor worker. A hired worker walks in
/// from a road spawner to its root and takes its own wage (see Barworker / TavernFloorWorker);
/// dismissed or unpaid, it walks off and is gone.
/// </summary>
public class HireStaffUI : UISoloWindow
{
    private static HireStaffUI _instance;

    public static HireStaffUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<HireStaffUI>();
            }

            return _instance;
        }
    }

    [SerializeField] GameObject barworkerPrefab;
    [SerializeField] GameObject floorWorkerPrefab;
    [SerializeField] Transform barworkerRoot;
    [SerializeField] Transform floorWorkerRoot;
    [SerializeField] SpriteButton barworkerButton;
    [SerializeField] SpriteButton floorWorkerButton;
    [SerializeField] TextMeshPro barworkerText;
    [SerializeField] TextMeshPro floorWorkerText;

    /// <summary>
    /// Non-null from hiring until the worker raises OnLeft; every toggle decision and button label
    /// depends on this.
    /// </summary>
    private Barworker barworker;
    private TavernFloorWorker floorWorker;

    protected override void Awake()
    {
        base.Awake();
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        barworkerButton.OnInteractAction += ToggleBarworker;
        floorWorkerButton.OnInteractAction += ToggleFloorWorker;
    }

    protected override void Start()
    {
        base.Start();
        UpdateButtons();
    }

    public void ToggleBarworker()
    {
        if (barworker != null)
        {
            // The reference is kept here and cleared only by the OnLeft callback, so a worker
            // still walking away cannot be replaced yet.
            barworker.Leave();
            return;
        }

        barworker = SpawnWorker(barworkerPrefab).GetComponent<Barworker>();
        // Set right after Instantiate, so the worker's Start sees it, but its Awake, which runs
        // during Instantiate, does not.
        barworker.workerRoot = barworkerRoot;
        // Clears the field and relabels the buttons once the worker is gone.
        barworker.OnLeft += () => { barworker = null; UpdateButtons(); };
        UpdateButtons();
    }

    public void ToggleFloorWorker()
    {
        if (floorWorker != null)
        {
            // The floor worker is dismissed by switching its state rather than by a Leave call.
            floorWorker.CurrentState = TavernFloorWorkerState.Leaving;
            return;
        }

        floorWorker = SpawnWorker(floorWorkerPrefab).GetComponent<TavernFloorWorker>();
        floorWorker.workerRoot = floorWorkerRoot;
        floorWorker.OnLeft += () => { floorWorker = null; UpdateButtons(); };
        UpdateButtons();
    }

    GameObject SpawnWorker(GameObject prefab)
    {
        GameObject worker = Instantiate(prefab, NPCRoadManager.instance.GetRandomSpawner().transform.position, Quaternion.identity);
        worker.GetComponent<CharacterCreator>().RandomCharacter();
        return worker;
    }

    void UpdateButtons()
    {
        // Labels show "Dismiss" while a worker is held and "Hire" otherwise.
        barworkerText.text = LocalisationSystem.instance.GetString(barworker != null ? "Dismiss" : "Hire");
        floorWorkerText.text = LocalisationSystem.instance.GetString(floorWorker != null ? "Dismiss" : "Hire");
    }
}
