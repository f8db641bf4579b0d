/*
 * Tracks progress of a task on a sprite. StartWork sets the target and shows a progress bar child
 * at the sprite's centre, and AddWorkDone accumulates work and updates the bar. On reaching the
 * target it raises OnWorkFinished, then Stop removes the bar.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DoWork : MonoBehaviour
{
    [SerializeField] GameObject progressorPrefab;
    GameObject progressorInstance;
    Progressor progressor;

    public float workDone { get; private set; }
    public bool workNeedsDone { get; private set; }
    public float workNeeded { get; private set; }

    public event Action OnWorkFinished = delegate { };

    public void StartWork(float workNeeded)
    {
        if (progressorInstance == null)
        {
            progressorInstance = Instantiate(progressorPrefab, GetComponent<SpriteRenderer>().bounds.center, Quaternion.identity, transform);
            progressor = progressorInstance.GetComponent<Progressor>();
        }

        progressor.Progress = 0;
        this.workNeedsDone = true;
        this.workNeeded = workNeeded;
        this.workDone = 0;
    }

    public bool AddWorkDone(float amount)
    {
        if (workNeedsDone)
        {
            workDone += amount;

            if (workNeedsDone)
            {
                // Progress is the fraction done, so 4 of 10 shows 0.4; reaching or passing the
                // target finishes the work instead.
                if (workDone < workNeeded) progressor.Progress = workDone / workNeeded;
                else
                {
                    OnWorkFinished.Invoke();

                    Stop();

                    // True only on the call that completes the work; later calls return false
                    // until StartWork runs again.
                    return true;
                }
            }
        }

        return false;
    }

    public void Stop()
    {
        workNeedsDone = false;

        Destroy(progressorInstance);
    }
}
