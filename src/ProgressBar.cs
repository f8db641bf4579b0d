/*
 * Scales a GameObject along one axis to show a progress value from 0 to 1.
 */
using UnityEngine;
using System;

public class ProgressBar : Progressor
{
    public Axis axis;

    public override float Progress
    {
        set
        {
            // NaN becomes 0 before the base setter clamps the value.
            base.Progress = float.IsNaN(value) ? 0 : value;

            // A value of 0.4 on the X axis scales X to 0.4 and keeps the Y and Z scales; any other
            // axis value changes nothing.
            if (axis == Axis.X)
                progressGO.transform.localScale = new Vector3(progress, progressGO.transform.localScale.y, progressGO.transform.localScale.z);

            if (axis == Axis.Y)
                progressGO.transform.localScale = new Vector3(progressGO.transform.localScale.x, progress, progressGO.transform.localScale.z);
        }
    }
}
