/*
 * A clickable flag sprite that sets the game's current language when clicked and displays that
 * language's flag.
 */
using UnityEngine;

public class LanguageSelectUI : SpriteButton
{
    [SerializeField]
    private Language language;

    /// <summary>
    /// Assigning through this property also refreshes the sprite.
    /// </summary>
    public Language Language
    {
        get
        {
            return language;
        }
        set
        {
            language = value;
            SetLanguage();
        }
    }

    /// <summary>
    /// The language changes only when the base button accepts the release.
    /// </summary>
    public override bool MouseUp()
    {
        if (base.MouseUp())
        {
            LocalisationSystem.CurrentLanguage = Language;

            return true;
        }

        return false;
    }

    private void SetLanguage()
    {
        if (Language != null)
            GetComponent<SpriteRenderer>().sprite = Language.flag;
    }

    /// <summary>
    /// Unity calls this in the editor when values change, so the flag updates outside play mode.
    /// </summary>
    private void OnValidate()
    {
        SetLanguage();
    }
}
