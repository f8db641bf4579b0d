/*
 * Shows progress by picking one sprite from an ordered array, and keeps the last sprite for full
 * completion.
 */
using UnityEngine;
using System;

public class ProgressCircle : Progressor
{
    [SerializeField]
    SpriteRenderer spriteRenderer;
    [SerializeField]
    Sprite[] states;

    public override float Progress
    {
        set
        {
            base.Progress = value;

            // Progress below 1 spreads over every sprite but the last: with 5 sprites, 0.6 gives
            // round(1.8) = 2.
            int index = Mathf.RoundToInt(progress * (states.Length - 2));
            index = Math.Max(Math.Min(index, states.Length), 0);
            spriteRenderer.sprite = states[index];

            // At exactly 1 the index would be 3, so this replaces that sprite with the final one.
            if (progress == 1)
                spriteRenderer.sprite = states[states.Length - 1];
        }
    }
}
