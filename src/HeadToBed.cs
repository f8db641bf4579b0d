/*
 * Sends the cat to sleep. It picks a random tavern bed and a free tile beside it, or, only when no
 * bed exists, a free bedroom tile; it walks there and fires the Sleep trigger. When
 * catNpc.teleToBed is set it skips the walk and places the cat directly. PutCatInBed sets
 * catNpc.catBed, which the sleep state links back to the cat; with no target found, the Walk
 * trigger fires instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HeadToBed : CatStateBase
{
    NPCWalkTo walkTo;
    float wakeUpTime;
    Placeable bed;
    Vector3 target;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        bed = null;
        // Clearing catBed on entry means a bed from earlier is never carried into sleep when this
        // visit ends without one.
        catNpc.catBed = null;
        walkTo = null;
        target = Vector3.zero;
        var foundTarget = false;
        var foundBeds = FindBeds();
        if (foundBeds.Count > 0)
        {
            bed = foundBeds[Random.Range(0, foundBeds.Count)];
            var unoccupiedNeigbours = WorldGrid.GetUnoccupiedNeighbours(bed.transform.position);
            if (unoccupiedNeigbours.Count > 0)
            {
                target = unoccupiedNeigbours[Random.Range(0, unoccupiedNeigbours.Count)];
                foundTarget = true;
            }
            else
            {
                // A bed whose neighbours are all occupied is dropped, and target stays
                // Vector3.zero because the bedroom fallback runs only when no bed exists.
                bed = null;
            }
        }
        else
        {
            //else just put in bedroom if can
            var bedroomTiles = GameTileMaps.instance.worldTiles.Where(wt => wt.Value.location == Locations.Bedroom &&
            !wt.Value.wall && !wt.Value.isOccupied && wt.Value.travelZone == false &&
            WorldGrid.GetTileLocation(wt.Key + (Vector3.down * 0.5f)) == Locations.Bedroom).ToList();
            // Besides being free, not a wall and outside travel zones, a bedroom tile qualifies
            // only if the point half a unit below it is also bedroom.
            if (bedroomTiles.Count > 0)
            {
                target = bedroomTiles[Random.Range(0, bedroomTiles.Count)].Key;
                foundTarget = true;
            }
        }
        //given option of teleporting to bed so to not affect player if too far away
        if (!catNpc.teleToBed)
        {
            if (foundTarget)
            {
                walkTo = new NPCWalkTo(catNpc, target);
                walkTo.OnFailStart += WalkAround;
                walkTo.StartAction();
            }
            else
            {
                WalkAround();
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (catNpc.teleToBed)
        {
            catNpc.teleToBed = false;
            // Teleport order: the bed's sit location if a bed was kept, else the chosen tile, else
            // the cat spawn; Vector3.zero marks that no tile was found.
            if (bed)
                PutCatInBed();
            else if (target != Vector3.zero)
                catNpc.transform.position = target;
            else
                catNpc.transform.position = CommonReferences.instance.catSpawn.transform.position;
            animator.SetTrigger("Sleep");
        }
        else if (walkTo != null && walkTo.PerformAction())
        {
            // After the walk's PerformAction returns true, the cat is moved onto the bed's sit
            // location before sleeping.
            if (bed)
                PutCatInBed();
            animator.SetTrigger("Sleep");
        }
    }

    void PutCatInBed()
    {
        catNpc.catBed = bed.GetComponent<CatBed>();
        catNpc.transform.position = catNpc.catBed.sitLocation.transform.position;
    }

    void WalkAround()
    {
        animator.SetTrigger("Walk");
    }

    List<Placeable> FindBeds()
    {
        var foundBeds = new List<Placeable>();
        foreach (var p in CommonReferences.instance.currentPlaceables)
        {
            if (p.location.IsTavernLocation())
            {
                var itemSetup = p.GetComponent<ItemSetup>();
                if (itemSetup != null && itemSetup.item != null && itemSetup.item.id == 327)
                    foundBeds.Add(p);
            }
        }
        return foundBeds;
    }
}
