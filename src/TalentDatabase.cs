/*
 * Registry of talent assets that gives out increasing ids as talents are appended.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalentDatabase : ScriptableObject
{
    public Talent[] talents;
    public int nextID;
    public int AddTalent(Talent talent)
    {
        // Post-increment: with nextID 5 the talent gets id 5 and nextID becomes 6. The array must
        // be non-null, and re-adding a talent gives it a new id and a second entry.
        talent.id = nextID++;
        List<Talent> talentList = new List<Talent>(this.talents);
        talentList.Add(talent);
        this.talents = talentList.ToArray();
        return talent.id;
    }
}
