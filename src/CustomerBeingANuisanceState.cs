/*
 * Drives a customer who is being a nuisance. It picks another seated customer, walks to a free
 * tile beside them, turns to face them, cuts their ReputationGain by 10 and says a rowdy line,
 * then waits five seconds before choosing again. findNewAnnoy and walkTo switch the update between
 * choosing and walking, and WalkToComplete hands control back to choosing. The customer is kicked
 * out at last orders, or when nobody else is sitting.
 */
using System.Linq;
using UnityEngine;

public class CustomerBeingANuisanceState : CustomerStateBase
{
    Customer customerToAnnoy;
    NPCWalkTo walkTo;
    float findNewAnnoyTime;
    bool findNewAnnoy;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.exclaim));
        customer.customerState = CustomerState.BeingANuisance;
        customerToAnnoy = null;
        walkTo = null;
        findNewAnnoyTime = 0f;
        findNewAnnoy = true;
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (TavernManager.instance.LastOrders)
        {
            customer.KickOut();
            return;
        }

        if (findNewAnnoy && Time.time > findNewAnnoyTime)
        {
            var sittingCustomers = TavernManager.instance.FindCustomersInState(NPCState.Sitting);
            if (sittingCustomers == null || !sittingCustomers.Any())
            {
                customerToAnnoy = null;
                customer.KickOut();
                return;
            }
            // Removing itself stops the customer from picking itself; if it was the only one
            // sitting, the list is now empty and the else branch kicks it out.
            sittingCustomers.Remove(customer);
            if (sittingCustomers.Any())
            {
                customerToAnnoy = sittingCustomers[Random.Range(0, sittingCustomers.Count)];
                var unoccupied = WorldGrid.GetUnoccupiedNeighbours(customerToAnnoy.transform.position).ToArray();
                if (unoccupied.Length > 0)
                {
                    var toWalk = unoccupied[Random.Range(0, unoccupied.Length)];
                    walkTo = new NPCWalkTo(npc, toWalk);
                    walkTo.OnActionComplete += WalkToComplete;
                    // A walk that fails to start counts as arrival, so the annoyance still lands
                    // from where the customer stands.
                    walkTo.OnFailStart += WalkToComplete;
                    findNewAnnoy = false;
                    walkTo.StartAction();
                }
                else
                {
                    // When no tile beside the target is free, the annoyance happens at once
                    // without walking.
                    WalkToComplete();
                }
            }
            else
            {
                customerToAnnoy = null;
                customer.KickOut();
            }
        }
        else if (walkTo != null)
        {
            walkTo.PerformAction();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Leaving the state always zeroes this customer's own ReputationGain.
        customer.ReputationGain = 0f;
    }

    void WalkToComplete()
    {
        walkTo = null;
        // Example: a walk that finishes at time 40 means no new target is chosen before 45.
        findNewAnnoyTime = Time.time + 5f;
        if (customerToAnnoy != null)
        {
            customer.characterAnimation.LookAt(customerToAnnoy.transform.position);
            customerToAnnoy.ReputationGain -= 10f;
        }
        customer.customerSpeech.ImmediatelySay(Utils.RandomArray(CustomerText.rowdy), true);
        findNewAnnoy = true;
    }
}
