/*
 * Places the customer's request at the bar on entering. It asks for a room at a random price when
 * it prefers a room and one is free, otherwise for a random drink or food item. Each frame past
 * the maximum wait reduces its reputation gain, and on exit it leaves the bar and hides its
 * request bubble.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomerWaitingAtBarState : CustomerStateBase
{
    private float tooLongWaitingTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        bool availableRooms = RentingRoomsManager.instance.GetAllAvailableRooms().Any();

        // The deadline is fixed at entry; after it, waiting costs 2 reputation gain per second.
        tooLongWaitingTime = Time.time + customer.maxWait;
        
        if (customer.preference == CustomerPreference.Room && availableRooms)
        {
            RequestRoom();
        } else
        {
            // A room customer will revert to an item request in the case of no available rooms
            RequestItem();
        }

        
        customer.customerState = CustomerState.WaitingAtBar;
	}

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (Time.time > tooLongWaitingTime)
        {
            customer.ReputationGain -= Time.deltaTime * 2;
        }

    }


    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        BarManager.instance.LeaveBar(npc);
        customer.bubbleWant.gameObject.SetActive(false);
    }

    private void RequestRoom()
    {
        Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.deskBell), pitchStrength: 0.25f);

		// The price's middle component is 30 to 59, and the haggle value is the talent modifier
		// shifted by up to 0.3 either way.
		customer.CurrentRequest = new RoomRequest(customer, 
            new Price(0, Random.Range(30, 60), 0), TalentAdditions.instance.haggleChance.mod + Random.Range(-0.3f, 0.3f));
        customer.bubbleWant.gameObject.SetActive(true);
        customer.bubbleWant.slotUI.icon.SetIconImage(RentingRoomsManager.instance.customerRequestIcon);


	}

    private void RequestItem()
    {
        if (TavernManager.instance.Open)
        {
            ItemInstance toWant = null;
            if (customer.preference == CustomerPreference.Drink)
            {
                toWant = GetDrinkOrder();
            }
            // A drink is tried only for a drink preference. Any miss falls back to food, then to a
            // fixed database item, so a request is always made.
            if (toWant == null)
            {
                toWant = GetFoodOrder();
            }

            if (toWant == null)
            {
                toWant = ItemDatabaseAccessor.instance.GetItem(324).CreateItemInstance();
            }

            BarManager.instance.waitingAtBar.Add(npc);

			customer.CurrentRequest = new ItemRequest(toWant);

            customer.bubbleWant.gameObject.SetActive(true);
            customer.bubbleWant.slotUI.Slot.Stack = 0;
            customer.bubbleWant.slotUI.Slot.AddItem(toWant);

            if (Utils.IsTavernLocation(PlayerController.instance.Location))
                Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.deskBell), pitchStrength: 0.25f);
        } else
        {
            // A closed tavern sends the customer away with its reputation gain zeroed, so leaving
            // makes no reputation change.
            animator.SetTrigger("Leave");
            customer.ReputationGain = 0f;
            BarManager.instance.LeaveBar(npc);
        }
        

    }


    private ItemInstance GetDrinkOrder()
    {
        var drinks = BarManager.instance.GetAllDrinksInstances();
        if (drinks.Any())
        {
            // Int Random.Range excludes the upper bound, so the index stays inside the collection.
            return drinks.ElementAt(Random.Range(0, drinks.Count));
        }
        return null;
    }
    
    private ItemInstance GetFoodOrder()
    {
        var food = BarManager.instance.GetAllFoodInstances();
        if (food.Any())
        {
            return food.ElementAt(Random.Range(0, food.Count));
        }
        return null;
    }


    
}
