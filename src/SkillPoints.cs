using System;

/// <summary>
/// An amount of physical, mental and nature points, used for talent costs, experience rewards and
/// the player's unspent points.
/// </summary>
[Serializable]
public class SkillPoints
{
    public int physical;
    public int mental;
    public int nature;

    public SkillPoints(int physical, int mental, int nature)
    {
        this.physical = physical;
        this.mental = mental;
        this.nature = nature;
    }

    public static SkillPoints operator +(SkillPoints a, SkillPoints b)
    {
        return new SkillPoints(a.physical + b.physical, a.mental + b.mental, a.nature + b.nature);
    }

    public static SkillPoints operator -(SkillPoints a, SkillPoints b)
    {
        return new SkillPoints(a.physical - b.physical, a.mental - b.mental, a.nature - b.nature);
    }

    /// <summary>
    /// True when any kind of point in a exceeds the same kind in b, so a cost is affordable only
    /// when cost > points is false.
    /// </summary>
    public static bool operator >(SkillPoints a, SkillPoints b)
    {
        return a.physical > b.physical || a.mental > b.mental || a.nature > b.nature;
    }

    public static bool operator <(SkillPoints a, SkillPoints b)
    {
        return b > a;
    }
}
