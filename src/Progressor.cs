/*
 * Base for progress displays: it stores a value clamped to 0–1 that subclasses read after calling
 * this setter.
 */
using UnityEngine;

public class Progressor : MonoBehaviour
{
    protected float progress;

    [SerializeField]
    protected GameObject progressGO;

    public virtual float Progress
    {
        set
        {
            progress = Mathf.Clamp01(value);
        }

        get
        {
            return progress;
        }
    }
}
