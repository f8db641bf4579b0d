/*
 * Wandering state for the cat: it clears its bed, walks to a random free tavern tile and idles
 * there for 5 to 35 seconds, then fires the Walk trigger. The trigger also fires at once if the
 * walk fails to start.
 */
using UnityEngine;
using System.Linq;

public class CatWalkAroundState : CatStateBase
{
    NPCWalkTo walkTo;
    bool walkingDone;
    float nextWalk;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        catNpc.catBed = null;
        // A candidate tile must be in a tavern location, must not be a wall or occupied, and must
        // lie outside travel zones.
        var tavernLocationsList = GameTileMaps.instance.worldTiles.Where(wt => wt.Value.location.IsTavernLocation() && !wt.Value.wall && !wt.Value.isOccupied && wt.Value.travelZone == false).ToList();
        walkingDone = false;
        walkTo = new NPCWalkTo(catNpc, tavernLocationsList.ElementAt(Random.Range(0, tavernLocationsList.Count)).Key);
        walkTo.speed = 1.5f;
        walkTo.OnFailStart += WalkAgain;
        walkTo.StartAction();
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // walkingDone stops PerformAction from being called again after it first returns true, so
        // the wait time is set only once.
        if (!walkingDone && walkTo.PerformAction())
        {
            nextWalk = Time.time + Random.Range(5f, 35f);
            walkingDone = true;
        }
        if (walkingDone && Time.time > nextWalk)
            WalkAgain();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (walkTo != null)
            walkTo.OnFailStart -= WalkAgain;
    }

    void WalkAgain()
    {
        animator.SetTrigger("Walk");
    }
}
