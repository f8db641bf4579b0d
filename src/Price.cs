using UnityEngine;

/// <summary>
/// An amount of money: 100 copper make a silver, 100 silver a gold.
/// </summary>
[System.Serializable]
public struct Price
{
    public int gold;
    public int silver;
    public int copper;

    public Price(int gold, int silver, int copper)
    {
        this.gold = gold;
        this.silver = silver;
        this.copper = copper;
    }

    public int ToCopper()
    {
        return copper + silver * 100 + gold * 10000;
    }

    public static Price FromCopper(int totalCopper)
    {
        return new Price(totalCopper / 10000, totalCopper / 100 % 100, totalCopper % 100);
    }

    /// <summary>
    /// Scales the whole amount, floored to the copper: 3 silver * 0.9 is 2 silver 70 copper.
    /// </summary>
    public static Price operator *(Price price, float multiplier)
    {
        return FromCopper(Mathf.FloorToInt(price.ToCopper() * multiplier));
    }

    /// <summary>
    /// Shows the non-zero parts, e.g. "1g 5s"; nothing at all shows "0c".
    /// </summary>
    public override string ToString()
    {
        string text = (gold != 0 ? gold + "g " : "") + (silver != 0 ? silver + "s " : "") + (copper != 0 ? copper + "c" : "");
        return text == "" ? "0c" : text.TrimEnd();
    }
}
