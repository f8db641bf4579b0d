using UnityEngine;

/// <summary>
/// Draws one character part from a sprite sheet: the animation only chooses a frame index, and
/// this part shows that frame of its own sheet (a resource at the path spriteSheetName). A sheet
/// with no sprites draws nothing, e.g. no hat.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class ReskinAnimation : MonoBehaviour
{
    public string spriteSheetName;

    private SpriteRenderer spriteRenderer;
    private Sprite[] sprites;
    private string loadedSheet;
    private int index;

    private bool tinted;
    private Color untintedColor;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Picks up a new sheet set through spriteSheetName (CharacterCreator.SetSpriteSheet, a load).
    /// </summary>
    void LateUpdate()
    {
        if (loadedSheet != spriteSheetName) UpdateSprite(index);
    }

    public void UpdateSprite(int index)
    {
        this.index = index;
        if (loadedSheet != spriteSheetName)
        {
            loadedSheet = spriteSheetName;
            sprites = string.IsNullOrEmpty(spriteSheetName) ? new Sprite[0] : Resources.LoadAll<Sprite>(spriteSheetName);
        }

        spriteRenderer.sprite = index < sprites.Length ? sprites[index] : null;
    }

    /// <summary>
    /// Tints the part's own colour; ResetColor gives that colour back.
    /// </summary>
    public void ChangeColor(Color color)
    {
        if (!tinted)
        {
            untintedColor = spriteRenderer.color;
            tinted = true;
        }

        spriteRenderer.color = untintedColor * color;
    }

    public void ResetColor()
    {
        if (!tinted) return;

        spriteRenderer.color = untintedColor;
        tinted = false;
    }
}
