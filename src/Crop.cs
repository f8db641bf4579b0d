/*
 * A Crop asset describes a plantable crop: its growth sprites, harvested items, experience and
 * growth time. GetName falls back to the asset's object name when the localised lookup is empty.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Crop")]
public class Crop : ScriptableObject
{
    public int id;
    public string nameId;
    public Sprite[] growingSprites;
    public ItemAmount[] harvestedItems;
    public SkillPoints exp;
    public GameDate.Time time;

    public string GetName()
    {
        var localisedName = LocalisationSystem.instance.GetString(nameId);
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
