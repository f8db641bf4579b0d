using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The parts a character is drawn from, each a SpriteRenderer with a ReskinAnimation choosing its
/// sprite sheet, and their colours.
/// </summary>
public class CharacterCreator : MonoBehaviour
{
    public SpriteRenderer eyebrows, hair, facialHair, eyes, skin, arms, shirt, body, legs, feet, back, cloak, hip, hat;

    // Facing up, hair is drawn over the back part instead of under it.
    public bool hairOver;

    /// <summary>
    /// The sheets and colours RandomCharacter may give one part; none keeps what the part has.
    /// </summary>
    [Serializable]
    public struct PartOptions
    {
        public string[] spriteSheets;
        public Color[] colors;
    }

    // One entry per part, in the order of the part fields above (eyebrows first, hat last).
    [SerializeField] private PartOptions[] partOptions;

    public static void SetSpriteSheet(GameObject part, string spriteSheetName)
    {
        part.GetComponent<ReskinAnimation>().spriteSheetName = spriteSheetName;
    }

    public void RandomCharacter()
    {
        SpriteRenderer[] parts = { eyebrows, hair, facialHair, eyes, skin, arms, shirt, body, legs, feet, back, cloak, hip, hat };
        for (int i = 0; i < partOptions.Length; i++)
        {
            if (partOptions[i].spriteSheets.Length > 0)
                SetSpriteSheet(parts[i].gameObject, Utils.RandomArray(partOptions[i].spriteSheets));
            if (partOptions[i].colors.Length > 0)
                parts[i].color = Utils.RandomArray(partOptions[i].colors);
        }

        CharacterHasChanged();
    }

    /// <summary>
    /// Tells the other components on the character (CharacterAnimation) to lay the parts out again.
    /// </summary>
    public void CharacterHasChanged()
    {
        SendMessage("CharacterChanged", SendMessageOptions.DontRequireReceiver);
    }
}
