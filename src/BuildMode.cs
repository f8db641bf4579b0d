using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Build mode, toggled by buildModeAction. While it is on, selecting a Placeable lifts it; the held
/// placeable follows the mouse, turns with PlayerInputs.rotateAction and is set down by a left
/// click. Leaving build mode sets down (or puts back) whatever is held.
/// </summary>
public class BuildMode : MonoBehaviour
{
    private static BuildMode _instance;

    public InputActionReference buildModeAction;

    public System.Action OnBuildModeEnter = delegate { };

    private bool active;
    private Placeable held;

    public Placeable Held => held;

    public bool Active
    {
        get => active;
        set
        {
            if (value == active) return;

            active = value;
            if (active)
            {
                OnBuildModeEnter();
            }
            else if (held != null)
            {
                held.Deselect();
                SelectObject.instance.Deselect();
            }
        }
    }

    public static BuildMode instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BuildMode>();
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
        PlayerInputs.instance.rotateAction.action.performed += Rotate;
    }

    void OnEnable()
    {
        buildModeAction.action.performed += Toggle;
    }

    void OnDisable()
    {
        buildModeAction.action.performed -= Toggle;
    }

    void OnDestroy()
    {
        if (PlayerInputs.instance != null)
            PlayerInputs.instance.rotateAction.action.performed -= Rotate;
    }

    void Toggle(InputAction.CallbackContext context)
    {
        Active = !Active;
    }

    void Rotate(InputAction.CallbackContext context)
    {
        if (held != null)
            held.Rotate();
    }

    void Update()
    {
        if (held == null) return;

        held.FollowMouse();
        if (Mouse.current.leftButton.wasReleasedThisFrame && held.PutDown())
            SelectObject.instance.Deselect();
    }

    /// <summary>
    /// Makes placeable the held one; one held before it is set down or put back first.
    /// </summary>
    public void Hold(Placeable placeable)
    {
        if (held != null && held != placeable)
            held.Deselect();
        held = placeable;
    }

    public void Release(Placeable placeable)
    {
        if (held == placeable)
            held = null;
    }
}
