/*
 * Recipe data asset holding ingredients, fuel, time and outputs, plus a talent flag, skill
 * experience and modifier type lists, with a localised display name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Recipe")]
public class Recipe : ScriptableObject
{
    public int id;
    public string nameId;
    public ItemAmount[] ingredients;
    public int fuel;
    public GameDate.Time time;
    public ItemAmount[] outputs;

    public bool talent;
    public SkillPoints exp;

    public IngredientType[] modiferTypes;
    public IngredientType[] modiferNeeded;

    public string GetName()
    {
        // Falls back to the asset's own name when the lookup of nameId returns null or empty.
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
