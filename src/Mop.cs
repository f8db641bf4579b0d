/*
 * Mop lets the player kick out a nuisance customer or clean floor dirt under the mouse; a nuisance
 * customer is chosen over dirt. Action picks the target and its callback, and if the target is in
 * reach it starts the tool animation and subscribes three handlers to the animator's tool events.
 * These run in the order start, hit, end: start shows the held mop and blocks movement, hit runs
 * the stored callback and plays a sound, and end hides the mop, unblocks movement and allows the
 * next swing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Item/Tool/Mop")]
public class Mop : Tool, IActionable
{
    private Vector3 tilePosition;
    private bool isActioning;
    /// <summary>
    /// Chosen in Action and invoked only when the animation reaches its hit frame.
    /// </summary>
    private Action action;

    public bool Action()
    {
        // One swing at a time: a click during a swing keeps the stored callback for the hit frame.
        if (isActioning) return false;
        GameObject target = null;

        Customer customer = Utils.GetMonoAtMouse<Customer>() as Customer;
        if (customer != null && customer.customerState == CustomerState.BeingANuisance)
        {
            target = customer.gameObject;
            action = customer.KickOut;
        }
        else if (Utils.GetMonoAtMouse<FloorDirt>() as FloorDirt is FloorDirt floorDirt && floorDirt != null)
        {
            target = floorDirt.gameObject;
            action = floorDirt.Clean;
        }

        // The target has to be within 0.8 units of the player.
        if (target != null)
        {
            if (IsValidDistance(target.transform.position))
            {
                PlayerController.instance.characterAnimation.ToolRight();
                isActioning = true;

                // Each handler unsubscribes itself when it runs, so the next swing adds one fresh
                // set of handlers instead of stacking them.
                PlayerController.instance.characterAnimation.characterAnimator.OnToolStart += MopStart;
                PlayerController.instance.characterAnimation.characterAnimator.OnToolHit += MopAction;
                PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd += MopEnd;

                PlayerController.instance.characterAnimation.LookAt(CommonReferences.instance.mouseWorldPosition);

                return true;
            }
        }
        return false;
    }

    void MopStart()
    {
        HeldTools.instance.mop.SetActive(true);
        PlayerController.instance.movementBlockers.Add(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolStart -= MopStart;
    }

    void MopAction()
    {
        action();
        PlayerController.instance.characterAnimation.characterAnimator.OnToolHit -= MopAction;

        Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.mopHit));
    }

    void MopEnd()
    {
        HeldTools.instance.mop.SetActive(false);
        PlayerController.instance.movementBlockers.Remove(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd -= MopEnd;
        isActioning = false;
    }

    private GameObject GetFloorDirtAtPosition(Vector3 tilePosition)
    {
        return WorldGrid.GetTileComponentAtPosition<FloorDirt>(tilePosition)?.gameObject;
    }

    protected override bool IsValidDistance(Vector3 tilePosition)
    {
        // Only x and y count; for example, a target at (0.5, 0.6) with the player at the origin is
        // about 0.78 away, so it passes.
        return Vector2.Distance(tilePosition, PlayerController.instance.transform.position) <= 0.8f;
    }
}
