using UnityEngine;

/// <summary>
/// Sprite cursor that follows the mouse. Hovered objects ask for a cursor every frame; without a
/// request the pointer is shown again.
/// </summary>
public class CursorManager : MonoBehaviour
{
    private static CursorManager _instance;

    public static CursorManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CursorManager>();
            }

            return _instance;
        }
    }

    public enum CursorType
    {
        Pointer,
        Mouse
    }

    [SerializeField] private SpriteRenderer cursorRenderer;
    // One sprite per CursorType, in the enum's order.
    [SerializeField] private Sprite[] cursorSprites;

    private CursorType requested;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    public void SetCursor(CursorType cursorType)
    {
        requested = cursorType;
    }

    void LateUpdate()
    {
        cursorRenderer.transform.position = CommonReferences.instance.mouseWorldPosition;
        cursorRenderer.sprite = cursorSprites[(int)requested];
        requested = CursorType.Pointer;
    }
}
