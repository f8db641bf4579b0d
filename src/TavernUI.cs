/*
 * Wires the tavern's three buttons to their managers and keeps a text showing the tavern's state.
 * The open/close button calls TavernManager.OpenCloseTavern, while the build-mode and vision
 * buttons flip their manager's Active flag. The state text is rebuilt on the open, last-orders and
 * close events, and once at Start.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The tavern's buttons: open/close (shows the tavern's state), build mode and tavern vision.
/// Each button object carries a SpriteButton.
/// </summary>
public class TavernUI : MonoBehaviour
{
    private static TavernUI _instance;

    public static TavernUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernUI>();
            }

            return _instance;
        }
    }

    public GameObject buildModeButton;
    public GameObject openCloseButton;
    public GameObject tavernVisionButton;
    [SerializeField] TextMeshPro tavernStateText;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        // The lambdas read each manager's instance at click time, so the managers need not exist
        // yet when Awake runs.
        openCloseButton.GetComponent<SpriteButton>().OnInteractAction += () => TavernManager.instance.OpenCloseTavern();
        buildModeButton.GetComponent<SpriteButton>().OnInteractAction += () => BuildMode.instance.Active = !BuildMode.instance.Active;
        tavernVisionButton.GetComponent<SpriteButton>().OnInteractAction += () => TavernVisionManager.instance.Active = !TavernVisionManager.instance.Active;
    }

    void OnEnable()
    {
        // Reads TavernManager without a null check, so it must be findable when this enables.
        TavernManager.instance.OnTavernOpen += UpdateTavernState;
        TavernManager.instance.OnTavernLastOrders += UpdateTavernState;
        TavernManager.instance.OnTavernClose += UpdateTavernState;
    }

    void OnDisable()
    {
        // Skips unsubscribing when no TavernManager can be found.
        if (TavernManager.instance == null) return;

        TavernManager.instance.OnTavernOpen -= UpdateTavernState;
        TavernManager.instance.OnTavernLastOrders -= UpdateTavernState;
        TavernManager.instance.OnTavernClose -= UpdateTavernState;
    }

    void Start()
    {
        UpdateTavernState();
    }

    void UpdateTavernState()
    {
        // Closed wins over last orders, so "Last orders" shows only while the tavern is open.
        string state = !TavernManager.instance.Open ? "Closed" : TavernManager.instance.LastOrders ? "Last orders" : "Open";
        // The English state string serves as the localisation key.
        tavernStateText.text = LocalisationSystem.instance.GetString(state);
    }
}
