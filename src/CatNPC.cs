using UnityEngine;

/// <summary>
/// The tavern cat. Its Animator runs the cat state behaviours (CatStateSpawning, CatWalkAroundState,
/// HeadToBed, CatStateSleep). Clicking it pets it: the relationship grows. At nightfall it heads to
/// bed; when the player sleeps it is put straight into its bed.
/// </summary>
public class CatNPC : NPC, IInteractable
{
    public CatBed catBed;
    public Emoter emoter;
    public CatRelationship relationshipSystem;
    /// <summary>
    /// Read by HeadToBed: teleport into the bed instead of walking there.
    /// </summary>
    public bool teleToBed;

    public System.Action OnPet = delegate { };

    Animator stateMachine;
    bool sentToBedTonight;

    protected override void Awake()
    {
        base.Awake();
        stateMachine = GetComponent<Animator>();
        relationshipSystem = GetComponent<CatRelationship>();
        emoter = GetComponentInChildren<Emoter>();
        CommonReferences.instance.catNPC = this;
    }

    void Start()
    {
        Bed.instance.OnPlayerSleep += PlayerSleep;
        WorldTime.instance.OnTickTime += CheckBedTime;
    }

    void OnDestroy()
    {
        if (Bed.instance != null)
            Bed.instance.OnPlayerSleep -= PlayerSleep;
        if (WorldTime.instance != null)
            WorldTime.instance.OnTickTime -= CheckBedTime;
    }

    public bool MouseUp()
    {
        relationshipSystem.Relationship += 1;
        relationshipSystem.ShowRelationship();
        emoter.StartEmote(Emote.Plus);
        OnPet();
        CommonReferences.instance.OnPetCat();
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }

    public void WalkAround()
    {
        stateMachine.SetTrigger("Walk");
    }

    void CheckBedTime()
    {
        if (!WorldTime.instance.isNight)
        {
            sentToBedTonight = false;
        }
        else if (!sentToBedTonight)
        {
            sentToBedTonight = true;
            stateMachine.SetTrigger("Bed");
        }
    }

    void PlayerSleep()
    {
        teleToBed = true;
        stateMachine.SetTrigger("Bed");
    }
}
