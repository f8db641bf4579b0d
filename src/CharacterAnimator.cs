/*
 * Pushes changed full-body and extra sprite indices to the reskin components once per LateUpdate,
 * tints or untints them all together, and relays the tool start, hit and end calls to whoever
 * subscribed to the matching actions.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
    public int fullBodyIndex;
    public int extraIndex;
    public ReskinAnimation[] reskins;
    public ReskinAnimation[] reskinExtras;

    /// <summary>
    /// Starting with empty delegates means invoking them needs no null check when nobody has
    /// subscribed.
    /// </summary>
    public System.Action OnToolHit = () => { };
    public System.Action OnToolStart = () => { };
    public System.Action OnToolEnd = () => { };

    int previousFullBodyIndex;
    int previousExtraIndex;


    void LateUpdate()
    {
        // Sprites are updated only when an index differs from its value at the last LateUpdate;
        // both previous indices start at 0, so an initial index of 0 triggers no update.
        if (fullBodyIndex != previousFullBodyIndex)
        {
            previousFullBodyIndex = fullBodyIndex;
            for (int i = 0; i < reskins.Length; i++)
            {
                reskins[i].UpdateSprite(fullBodyIndex);
            }
        }

        if (extraIndex != previousExtraIndex)
        {
            previousExtraIndex = extraIndex;
            for (int i = 0; i < reskinExtras.Length; i++)
            {
                reskinExtras[i].UpdateSprite(extraIndex);
            }
        }
    }

    public void ChangeColor(Color color)
    {
        for (int i = 0; i < reskinExtras.Length; i++)
        {
            reskinExtras[i].ChangeColor(color);
        }
        for (int i = 0; i < reskins.Length; i++)
        {
            reskins[i].ChangeColor(color);
        }
    }

    public void ResetColor()
    {
        for (int i = 0; i < reskinExtras.Length; i++)
        {
            reskinExtras[i].ResetColor();
        }
        for (int i = 0; i < reskins.Length; i++)
        {
            reskins[i].ResetColor();
        }
    }

    public void ToolHit() {
        OnToolHit();
    }

    public void ToolStart() {
        OnToolStart();
    }

    public void ToolEnd() {
        OnToolEnd();
    }
}
