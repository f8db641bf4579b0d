/*
 * A hired tavern worker walks to the nearest dirty table, scrubs it, then returns to its post at
 * workerRoot, paying a wage every 60 seconds until the balance can no longer cover it. Update
 * polls the manager's dirty-table list and steers through the CurrentState setter; UpdateState
 * starts the walk for each new state, and each walk's completion callback sets the next state.
 * Update also ticks the current walk every frame. Once Leaving, no further state change takes
 * effect, and the worker destroys itself at a road spawner, raising OnLeft.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class TavernFloorWorker : MonoBehaviour, ISelectable, IHoverable
{
    /// <summary>
    /// Starts as an empty delegate so OnDestroy can invoke it with no subscribers.
    /// </summary>
    public System.Action OnLeft = () => { };
    public Transform workerRoot;
    /// <summary>
    /// Chosen in Update before HeadingToTable is set, then read by UpdateState and by the cleaning
    /// step.
    /// </summary>
    Table tableServing;

    private CharacterAnimation characterAnimation;
    private NPC npc;

    private TavernFloorWorkerState currentState = TavernFloorWorkerState.Waiting;
    private NPCAction currentAction = null;
    public TavernFloorWorkerState CurrentState
    {
        get { return currentState; }
        // UpdateState assigns currentState only at its end, so while it runs currentState still
        // holds the old state.
        set
        {
            if (value != currentState)
                UpdateState(value);
        }
    }

    void Awake()
    {
        npc = GetComponent<NPC>();
        characterAnimation = GetComponent<CharacterAnimation>();
    }

    void Start()
    {
        // workerRoot has to be set before Start, since this first walk reads its position.
        CurrentState = TavernFloorWorkerState.HeadingToRoot;
        StartCoroutine(ChargeMoney());
    }

    IEnumerator ChargeMoney()
    {
        Price price = new Price(0, 3, 0);
        // The first wage is charged at once; after Leaving is set, the loop ends after one more
        // wait.
        while (currentState != TavernFloorWorkerState.Leaving)
        {
            if (Money.instance.balance.CanAfford(price))
            {
                Money.instance.balance.MinusPrice(price);
                Money.instance.SpawnMoneyText(price, transform.position + new Vector3(0, 1f, 0));
            }
            else
            {
                CurrentState = TavernFloorWorkerState.Leaving;

            }
            yield return new WaitForSeconds(60f);
        }
    }

    void Update()
    {
        if (currentState == TavernFloorWorkerState.Waiting || currentState == TavernFloorWorkerState.HeadingToRoot)
        {
            if (TavernManager.instance.tableNeedsClean.Any())
            {
                tableServing = Utils.FindClosest(TavernManager.instance.tableNeedsClean.ToArray(), transform);
                if (tableServing != null)
                {
                    CurrentState = TavernFloorWorkerState.HeadingToTable;
                }
            }
        }
        else if (currentState == TavernFloorWorkerState.CleaningTable && tableServing != null)
        {
            // Dirtiness drops 600 per second; at 60 frames per second that is 10 per frame.
            tableServing.SetDirtiness(tableServing.Dirtiness -  600 * Time.deltaTime);
            characterAnimation.SetInteracting(true);
        }

        // Back off to the post once the table is no longer on the dirty list, whether cleaned,
        // removed elsewhere or destroyed. Waiting is excluded so an idle worker does not restart its
        // walk, and the setter ignores a repeat of HeadingToRoot.
        if (currentState != TavernFloorWorkerState.Waiting && currentState != TavernFloorWorkerState.Leaving && (tableServing == null || !TavernManager.instance.tableNeedsClean.Contains(tableServing)))
        {
            CurrentState = TavernFloorWorkerState.HeadingToRoot;
        }

        // PerformAction returning true means the action has finished, so it is dropped.
        if (currentAction != null && currentAction.PerformAction())
        {
            currentAction = null;
        }
    }


    private void UpdateState(TavernFloorWorkerState state)
    {
        // Clearing the walk to the table stops Update from ticking it further.
        if (currentState == TavernFloorWorkerState.HeadingToTable)
        {
            currentAction = null;
        }
        else if (currentState == TavernFloorWorkerState.Leaving)
        {
            // Leaving is final: later state requests are ignored.
            return;
        }

        //Set Current States,Animations etc
        if (state == TavernFloorWorkerState.HeadingToTable)
        {
            // With no free cell around the table, it is moved to blockedTables and off the dirty
            // list so it is not picked again. The nested setter sets the state itself, and the
            // return keeps the final assignment from overwriting it; if the worker was already
            // HeadingToRoot, the setter ignores the repeat and the current walk goes on.
            var freeNeighbours = WorldGrid.GetAllUnoccupiedNeighbours(tableServing.GetComponent<Placeable>());
            if (freeNeighbours == null || !freeNeighbours.Any())
            {
                TavernManager.instance.blockedTables.Add(tableServing);
                TavernManager.instance.tableNeedsClean.Remove(tableServing);
                CurrentState = TavernFloorWorkerState.HeadingToRoot;
                return;
            }

            var closestNeighbour = Utils.FindClosest(freeNeighbours.ToArray(), transform.position);
            currentAction = new NPCWalkTo(npc, closestNeighbour);
            // Arrival beside the table starts cleaning.
            currentAction.OnActionComplete += () => { CurrentState = TavernFloorWorkerState.CleaningTable; };
            currentAction.StartAction();
        }
        else if (state == TavernFloorWorkerState.HeadingToRoot)
        {
            currentAction = new NPCWalkTo(npc, workerRoot.transform.position);
            // Arrival at the post makes the worker idle.
            currentAction.OnActionComplete += () => { CurrentState = TavernFloorWorkerState.Waiting; };
            currentAction.StartAction();
        }
        else if (state == TavernFloorWorkerState.CleaningTable)
        {
            characterAnimation.LookAtObject(tableServing.gameObject);
            characterAnimation.SetInteracting(true);
        }
        else if (state == TavernFloorWorkerState.Waiting)
        {
            characterAnimation.LookDirection(Direction.Down);
        }
        else if (state == TavernFloorWorkerState.Leaving)
        {
            currentAction = new NPCWalkTo(npc, NPCRoadManager.instance.GetRandomSpawner().transform.position);
            // The worker is destroyed whether the walk fails to start or completes.
            currentAction.OnFailStart += DestroyFloorWorker;
            currentAction.OnActionComplete += DestroyFloorWorker;
            currentAction.StartAction();
        }

        // Assigned last so the checks above see the previous state.
        currentState = state;
    }

    public bool Select()
    {
        HireStaffUI.instance.Open = true;
        return true;
    }

    public bool Deselect()
    {
        return true;
    }

    public bool InteractSelected()
    {
        return false;
    }

    public bool OnHover()
    {
        MouseContext.instance.RightMouseText = LocalisationSystem.instance.GetString("Select");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
    }

    void DestroyFloorWorker()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Tells listeners that the worker is gone, however it was destroyed.
        OnLeft.Invoke();
    }
}
