using UnityEngine.Rendering;
using UnityEngine;

/// <summary>
/// The group an NPC draws its held item in; CharacterAnimation moves it behind the body when the
/// NPC faces up.
/// </summary>
public class NPCHoldObject : MonoBehaviour
{
    public SortingGroup holdRightGroup;
}
