using UnityEngine;

/// <summary>
/// Right click selects the top ISelectable under the mouse that accepts it (in draw order). Trying
/// another object, or selecting nothing, deselects the previous selection first; a slot's right
/// click acts inside its window and keeps that window's owner selected.
/// </summary>
public class SelectObject : MonoBehaviour
{
    private static SelectObject _instance;

    public static SelectObject instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SelectObject>();
            }

            return _instance;
        }
    }

    public GameObject selectedGameObject;
    private ISelectable selected;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Called by InteractObject on a right click. True when something took the selection.
    /// </summary>
    public bool SelectAtMouse()
    {
        MonoBehaviour[] selectables = Utils.GetMonosAtMouse<ISelectable>() ?? new MonoBehaviour[0];

        foreach (MonoBehaviour mono in selectables)
        {
            if (mono is SlotUI)
            {
                if (((ISelectable)mono).Select()) return true;
                continue;
            }
            if (!ReferenceEquals(mono, selected)) Deselect();
            if (((ISelectable)mono).Select())
            {
                selected = (ISelectable)mono;
                selectedGameObject = mono.gameObject;
                return true;
            }
        }

        Deselect();
        return false;
    }

    public void Deselect()
    {
        ISelectable toDeselect = selected;
        selected = null;
        selectedGameObject = null;
        // Cleared first, as a Deselect handler may call back in here.
        if (toDeselect is MonoBehaviour mono && mono != null)
            toDeselect.Deselect();
    }
}
