/*
 * Turns a showcase character through four facings, one step per second, in LateUpdate. When
 * changeCharacter is set, it gives the character a random new look on the next LateUpdate and
 * raises the static OnCharacterChanged event.
 */
using UnityEngine;

public class NPCShowOff : MonoBehaviour
{
    CharacterAnimation characterAnim;
    CharacterCreator characterCreator;
    float nextChangeTime, nextRotateTime;
    /// <summary>
    /// Facing order as Direction values, stepped through by directionIndex.
    /// </summary>
    int[] nextDirection = new int[4] { 1, 2, 0, 3 };
    int directionIndex;
    public static event System.Action OnCharacterChanged = () => { };
    bool changeCharacter;

    void Awake()
    {
        characterAnim = GetComponent<CharacterAnimation>();
        characterCreator = GetComponent<CharacterCreator>();
    }

    void LateUpdate()
    {
        if (changeCharacter)
        {
            changeCharacter = false;
            characterCreator.RandomCharacter();
            OnCharacterChanged();
        }

        if (Time.time > nextRotateTime)
        {
            // Wraps directionIndex to 0..3 so it always indexes nextDirection.
            directionIndex = ++directionIndex % 4;
            // directionIndex starts at 0, so the first turn shows nextDirection[1], value 2, then
            // 0, 3 and 1, and then repeats.
            characterAnim.Direction = (Direction)nextDirection[directionIndex];
            // nextRotateTime starts at 0, so the first turn happens on the first LateUpdate.
            nextRotateTime = Time.time + 1f;
        }
    }
}
