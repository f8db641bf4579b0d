using UnityEngine;

/// <summary>
/// Right click selects the top ISelectable under the mouse that accepts it (in draw order). The
/// selection stays until Deselect, so selecting a slot inside an open window keeps that window's
/// owner working.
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
        MonoBehaviour[] selectables = Utils.GetMonosAtMouse<ISelectable>();
        if (selectables == null) return false;

        foreach (MonoBehaviour mono in selectables)
        {
            if (((ISelectable)mono).Select())
            {
                selected = (ISelectable)mono;
                selectedGameObject = mono.gameObject;
                return true;
            }
        }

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
