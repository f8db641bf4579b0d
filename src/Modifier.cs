/*
 * Holds a named float that steps by a signed amount: GetModChange returns mod plus change when
 * increase is true, else minus change, and ProgressModifer stores that result.
 */
using System;

[Serializable]
public class Modifier
{
    public string name;

    public float mod;

    public bool increase;

    public Modifier(string name, float mod, bool increase)
    {
        this.name = name;
        this.mod = mod;
        this.increase = increase;
    }

    public void ProgressModifer(float change)
    {
        mod = GetModChange(change);
    }

    public float GetModChange(float change)
    {
        return mod + (increase ? change : -change);
    }
}
