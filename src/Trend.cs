using System;
using System.Collections.Generic;

/// <summary>
/// One period's fashionable foods, drinks and ingredients, and how many of them the bar offers.
/// </summary>
[Serializable]
public class Trend
{
    public List<Item> foodTends = new List<Item>();
    public List<Item> drinkTrends = new List<Item>();
    public List<Item> ingredientsTrends = new List<Item>();
    public int trendScore;
}
