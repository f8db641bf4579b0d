/*
 * Runs a hired bar worker NPC. It first walks to workerRoot, then loops: it takes the waiting
 * customer that FindClosest returns, walks along x to the tap the bar manager gives for a
 * requested beer, pours for two seconds, walks to the customer, serves, and returns to the root.
 * Alongside this, a wage is taken every 60 seconds, and the worker leaves once the balance can't
 * cover it. Leaving stops the main loop, walks to a random spawner and destroys the object, which
 * fires OnLeft. The main loop, PouringDone and the bar's leave event all share customerServing,
 * beerTap, heldItem and pouringCoroutine.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;

public class Barworker : MonoBehaviour, ISelectable, IHoverable
{
    public Transform workerRoot;
    /// <summary>
    /// Invoked from OnDestroy, so it fires after a normal exit and also when a walk fails to start.
    /// The empty default lets it run with no subscribers.
    /// </summary>
    public Action OnLeft = () => { };

    NPC npc;
    Customer customerServing;
    CharacterAnimation characterAnimation;
    BeerTap beerTap;
    /// <summary>
    /// Non-null only while a pour is running. PouringDone clears it itself, and the main loop stops
    /// it if the customer is lost.
    /// </summary>
    Coroutine pouringCoroutine;
    ItemInstance heldItem;
    Coroutine mainBehaviour;
    /// <summary>
    /// Set once by Leave and never reset. It ends both the wage loop and the main loop.
    /// </summary>
    bool leaving = false;

    private void Awake()
    {
        npc = GetComponent<NPC>();
        characterAnimation = GetComponent<CharacterAnimation>();
    }

    private void Start()
    {
        NPCWalkTo walkToRoot = new NPCWalkTo(npc, workerRoot.position);
        walkToRoot.OnSuccessfulStart += () => { mainBehaviour = StartCoroutine(SpawnToRoot(walkToRoot)); };
        // If the walk cannot start, the worker is destroyed at once and OnLeft fires.
        walkToRoot.OnFailStart += DestroyBarworker;
        walkToRoot.StartAction();

        // Starts straight away, whether or not the walk to the root succeeds, so the first wage is
        // taken in Start.
        StartCoroutine(ChargeMoney());
    }

    private IEnumerator SpawnToRoot(NPCWalkTo walkTo)
    {
        // PerformAction is polled once per frame until it returns true. Only then does the serving
        // loop begin.
        while (!walkTo.PerformAction())
        {
            yield return null;
        }

        mainBehaviour = StartCoroutine(BarWorkerBehaviour());
    }

    private IEnumerator ChargeMoney()
    {
        Price price = new Price(0, 3, 0);

        while (!leaving)
        {
            if (Money.instance.balance.CanAfford(price))
            {
                Money.instance.balance.MinusPrice(price);
                Money.instance.SpawnMoneyText(price, transform.position + new Vector3(0, 1, 0));
            }
            else
            {
                // Leave ignores repeat calls. Once leaving is set, the loop exits after the
                // current wait.
                Leave();
            }

            yield return new WaitForSeconds(60);
        }
    }

    public void Leave()
    {
        if (leaving)
            return;

        leaving = true;

        // This may still hold the SpawnToRoot coroutine if the worker leaves before reaching the
        // root.
        if (mainBehaviour != null)
            StopCoroutine(mainBehaviour);

        NPCWalkTo walkToSpawner = new NPCWalkTo(npc, NPCRoadManager.instance.GetRandomSpawner().transform.position);
        walkToSpawner.OnSuccessfulStart += () => { StartCoroutine(RootToSpawn(walkToSpawner)); };
        walkToSpawner.OnFailStart += DestroyBarworker;
        walkToSpawner.StartAction();
    }


    private IEnumerator RootToSpawn(NPCWalkTo walkTo)
    {
        while (!walkTo.PerformAction())
        {
            yield return null;
        }

        DestroyBarworker();
    }

    private IEnumerator BarWorkerBehaviour()
    {
        while (!leaving)
        {
            if (customerServing == null)
            {
                // The customer was cleared mid-pour, for example by NPCLeaveBar. The pour is
                // cancelled and the tap dropped so the next target starts fresh.
                if (pouringCoroutine != null)
                {
                    StopCoroutine(pouringCoroutine);
                    pouringCoroutine = null;
                    beerTap = null;
                }

                if (BarManager.instance.waitingAtBar.Any())
                {
                    yield return null;

                    // A beer from an unserved customer goes back into the bar's container.
                    if (heldItem != null && heldItem.GetItem() != null) //Wasted beer
                    {
                        BarManager.instance.GetComponent<Container>().AddItemInstance(heldItem);
                        heldItem = null;
                    }

                    // Works on an array snapshot. The result can be null once everyone has gone,
                    // which the ?. handles.
                    NPC toServe = BarManager.instance.waitingAtBar.ToArray().FindClosest(transform);
                    customerServing = toServe?.GetComponent<Customer>();

                    if (customerServing != null) //incase all have left by now
                    {
                        npc.CurrentState = NPCState.Walking;
                        if (customerServing.CurrentRequest is ItemRequest asItemRequest)
                        {
                            if (asItemRequest.itemInstance is BeerInstance asBeer)
                            {
                                // For a request that isn't a beer, beerTap stays null and the
                                // worker goes straight to the customer.
                                beerTap = BarManager.instance.GetBeerTapWithBeer(asBeer);
                            }
                        }
                    }
                    else
                    {
                        npc.CurrentState = NPCState.Standing;
                    }
                }
            }

            if (customerServing != null)
            {
                if (beerTap != null)
                {
                    // Exact equality is reached because MoveTowards lands on the target instead of
                    // overshooting it.
                    if (transform.position.x != beerTap.transform.position.x) //Moving towards beer
                    {
                        WalkToLocation(beerTap.transform);
                    }
                    else if (pouringCoroutine == null) //If we just reached the beertap...
                    {
                        // The non-null pouringCoroutine stops the pour from restarting on each
                        // frame at the tap.
                        pouringCoroutine = StartCoroutine(PouringDone());
                    }

                }
                else if (transform.position.x != customerServing.transform.position.x) //Moving towards customer to serve
                {
                    WalkToLocation(customerServing.transform);
                }
                else
                {
                    characterAnimation.LookDirection(Direction.Down);
                    // Only a successful serve removes the customer from the waiting list and
                    // empties the hands.
                    if (customerServing.ServeCustomer(heldItem, false))
                    {
                        BarManager.instance.waitingAtBar.Remove(customerServing.GetComponent<NPC>());
                        heldItem = null;
                    }
                    // The customer is kept for half a second after serving, so the loop does not
                    // retarget during that time. A beer that was not served is still held, and the
                    // next pass returns it to the bar.
                    yield return new WaitForSeconds(0.5f);
                    customerServing = null;
                }
            }

            if (customerServing == null && transform.position.x != workerRoot.transform.position.x) //Nothing to serve, walking back to workerroot
            {
                WalkToLocation(workerRoot.transform);
            }
            else //Facing forwards
            {
                characterAnimation.LookDirection(Direction.Down);
            }

            yield return null;
        }
    }

    private IEnumerator PouringDone()
    {
        characterAnimation.LookDirection(Vector2.down);
        yield return new WaitForSeconds(2);
        // Clearing beerTap below sends the main loop on to the customer in the next frame.
        heldItem = beerTap.GetBeer();
        pouringCoroutine = null;
        beerTap = null;
    }


    private void WalkToLocation(Transform destination)
    {
        // Only x changes, at 2 units per second. For example, at 0.02 s per frame the worker moves
        // 0.04 units, so going from x=0 to x=3 takes 75 frames.
        transform.position = new Vector3(Mathf.MoveTowards(
        transform.position.x,
        destination.position.x,
        Time.deltaTime * 2), transform.position.y, transform.position.z);
    }


    private void NPCLeaveBar(NPC leavingNPC)
    {
        // Game objects are compared so that only the current customer leaving clears the target.
        if (customerServing != null && leavingNPC.gameObject == customerServing.gameObject)
        {
            customerServing = null;
        }
    }

    private void DestroyBarworker()
    {
        Destroy(gameObject);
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

    private void OnDestroy()
    {
        OnLeft();
    }

    void OnEnable()
    {
        BarManager.instance.OnNPCLeaveBar += NPCLeaveBar;
    }
    void OnDisable()
    {
        // The null check allows teardown when the bar manager is already gone.
        if (BarManager.instance != null)
            BarManager.instance.OnNPCLeaveBar -= NPCLeaveBar;
    }
}
