/*
 * When the bed's Placeable is selected, any linked cat shows a minus emote, loses one relationship
 * point, walks off and plays a random angry sound.
 */
using UnityEngine;

public class CatBed : MonoBehaviour
{
    public GameObject sitLocation;
    public CatNPC catNPC;

    private void Awake()
    {
        GetComponent<Placeable>().OnThisPlaceableSelected += WakeUpCat;
    }

    void WakeUpCat()
    {
        if (catNPC != null)
        {
            catNPC.emoter.StartEmote(Emote.Minus);
            catNPC.relationshipSystem.Relationship -= 1;
            catNPC.WalkAround();
            Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.catAngry));
        }
    }
}
