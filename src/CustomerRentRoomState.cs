/*
 * Animator state that sends a customer who has rented a room to walk there. It takes them out of
 * the tavern's customers and reserves the room. When the walk starts it opens and blocks the door,
 * and on arrival it stores the character's saved data in the room and destroys the customer. If
 * the walk cannot start, the room is released and the state machine is triggered to Leave.
 */
using UnityEngine;

public class CustomerRentRoomState : CustomerStateBase
{
    NPCWalkTo walkTo;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        TavernManager.instance.RemoveCustomerFromTavern(customer);

        customer.rentedRoom.Vacant = false;

        walkTo = new NPCWalkTo(npc, customer.rentedRoom.customerEnterLocation.position);
        walkTo.OnSuccessfulStart += () =>
        {
            customer.rentedRoom.door.Open = true;
            customer.customerSpeech.ImmediatelySay(Utils.RandomArray(CustomerText.acceptRoom));
            customer.rentedRoom.door.BlockDoor();
        };
        walkTo.OnActionComplete += () =>
        {
            customer.rentedRoom.SetCustomerInRoom(new SaveData().SaveCharacter(customer.GetComponent<CharacterCreator>()));
            GameObject.Destroy(customer.gameObject);
        };
        walkTo.OnFailStart += () =>
        {
            customer.rentedRoom.VacateRoom(false);
            customer.stateMachine.SetTrigger("Leave");
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Path is blocked"));
        };
        walkTo.StartAction();

        customer.customerState = CustomerState.RentRoom;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Advances the walk each frame while this state is active.
        walkTo.PerformAction();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        customer.rentedRoom.VacateRoom(false);
    }
}
