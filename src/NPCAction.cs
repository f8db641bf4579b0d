/// <summary>
/// One step of an NPC's behaviour. The owner calls StartAction once, then PerformAction every
/// frame until it returns true; the events report how the start went and when it is done.
/// </summary>
public abstract class NPCAction
{
    public NPC npc;

    protected bool complete;
    protected bool canceled;

    public System.Action OnSuccessfulStart = delegate { };
    public System.Action OnFailStart = delegate { };
    public System.Action OnActionComplete = delegate { };

    public abstract void StartAction();

    /// <summary>
    /// Returns true once the action is complete.
    /// </summary>
    public abstract bool PerformAction();

    public virtual void CancelAction()
    {
        canceled = true;
    }

    protected void SuccessfulStart()
    {
        OnSuccessfulStart();
    }

    protected virtual void FailedStart()
    {
        OnFailStart();
    }

    protected void CompleteAction()
    {
        complete = true;
        OnActionComplete();
    }
}
