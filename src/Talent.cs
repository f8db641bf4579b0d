/*
 * Talent data asset listing the recipes and crops it covers and its skill point cost, with a
 * localised name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Talent")]
public class Talent : ScriptableObject
{
    public int id;
    public string nameId;
    public Recipe[] recipes;
    public Crop[] crops;
    public SkillPoints cost;

    public string GetName()
    {
        // Returns the asset's own name when the localisation lookup is null or empty.
        string localisedName = LocalisationSystem.instance.GetString(nameId);
        if (!string.IsNullOrEmpty(localisedName))
        {
            return localisedName;
        }
        else
        {
            return name;
        }
    }
}
