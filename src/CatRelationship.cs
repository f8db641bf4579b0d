/*
 * Keeps a cat's relationship score within the range of the heart sprites and shows the matching
 * heart.
 */
using UnityEngine;

public class CatRelationship : MonoBehaviour
{
    float relationship;
    [SerializeField] SpriteRenderer relationshipHeart;
    [SerializeField] Sprite[] heartSprites;

    public float Relationship
    {
        get
        {
            return relationship;
        }
        set
        {
            // The value is clamped to 0..heartSprites.Length-1, so with five sprites, setting 7
            // stores 4 and setting -2 stores 0.
            relationship = Mathf.Min(heartSprites.Length - 1,Mathf.Max(0, value));
        }
    }

    public void ShowRelationship()
    {
        relationshipHeart.sprite = heartSprites[Mathf.FloorToInt(Relationship)];
        // Turning the heart off and on again re-runs its enable logic even if it was already
        // shown.
        relationshipHeart.gameObject.SetActive(false);
        relationshipHeart.gameObject.SetActive(true);
    }
}
