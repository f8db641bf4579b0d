/// <summary>
/// Static pools of localisation keys for customer remarks; callers pick one at random with
/// Utils.RandomArray and pass it to CustomerSpeech, which translates it through LocalisationSystem.
/// </summary>
public class CustomerText
{
    public static string[] enterTavernNeutral = new string[] { "neutralEnterTavern0", "neutralEnterTavern1", "neutralEnterTavern2" };
    /// <summary>
    /// enterTavernDrinkFood0 sits in both the drink and food pools, so either preference can
    /// produce it.
    /// </summary>
    public static string[] enterTavernDrink = new string[] { "enterTavernDrink0", "enterTavernDrink1", "enterTavernDrink2", "enterTavernDrink3", "enterTavernDrink4", "enterTavernDrink5", "enterTavernDrink6", "enterTavernDrinkFood0" };
    public static string[] enterTavernFood = new string[] { "enterTavernDrinkFood0", "enterTavernFood0", "enterTavernFood1", "enterTavernFood2", "enterTavernFood3" };
    /// <summary>
    /// Key suffixes start at 1 here but at 0 in tavernDirty and the enter pools, so new keys should
    /// follow each pool's own numbering.
    /// </summary>
    public static string[] neutralInTavern = new string[] { "neutralInTavern1", "neutralInTavern2", "neutralInTavern3", "neutralInTavern4", "neutralInTavern5", "neutralInTavern6", "neutralInTavern7", "neutralInTavern8", "neutralInTavern9", "neutralInTavern10", "neutralInTavern11", "neutralInTavern12", "neutralInTavern13", "neutralInTavern14", "neutralInTavern15", "neutralInTavern16", "neutralInTavern17", "neutralInTavern18", "neutralInTavern19", "neutralInTavern20" };
    public static string[] tooDark = new string[] { "tooDark1", "tooDark2", "tooDark3", "tooDark4", "tooDark5", "tooDark6", "tooDark7", "tooDark8", "tooDark9", "tooDark10" };
    public static string[] tavernClean = new string[] { "tavernClean1", "tavernClean2", "tavernClean3", "tavernClean4", "tavernClean5", "tavernClean6", "tavernClean7", "tavernClean8", "tavernClean9" };
    /// <summary>
    /// tavernDirty serves the Messy and Dirty levels; tavernFilthy below serves Filthy and
    /// Disgusting.
    /// </summary>
    public static string[] tavernDirty = new string[] { "tavernDirty0", "tavernDirty1", "tavernDirty2", "tavernDirty3", "tavernDirty4" };
    public static string[] tavernFilthy = new string[] { "tavernFilthy1", "tavernFilthy2", "tavernFilthy3", "tavernFilthy4", "tavernFilthy5", "tavernFilthy6", "tavernFilthy7", "tavernFilthy8", "tavernFilthy9", "tavernFilthy10" };
    /// <summary>
    /// Only spoken while the customer is in the EatingAtTable state and the tavern itself is not
    /// dirty.
    /// </summary>
    public static string[] tableDirty = new string[] { "tableDirty1", "tableDirty2", "tableDirty3", "tableDirty4" };
    public static string[] tooHot = new string[] { "tooHot1", "tooHot2", "tooHot3", "tooHot4", "tooHot5" };
    public static string[] tooCold = new string[] { "tooCold1", "tooCold2", "tooCold3", "tooCold4", "tooCold5" };
    /// <summary>
    /// Used for every seated remark while the customer's mood is Rowdy, ahead of heat and dirt.
    /// </summary>
    public static string[] rowdy = new string[] { "rowdy1", "rowdy2", "rowdy3", "rowdy4", "rowdy5", "rowdy6", "rowdy7", "rowdy8" };
    public static string[] happyRentRoom = new string[] { "happyRentRoom1", "happyRentRoom2", "happyRentRoom3", "happyRentRoom4" };
    public static string[] unhappyRentRoom = new string[] { "unhappyRentRoom1", "unhappyRentRoom2", "unhappyRentRoom3", "unhappyRentRoom4" };
    /// <summary>
    /// Spoken by CustomerRentRoomState through ImmediatelySay when the walk to a rented room
    /// starts.
    /// </summary>
    public static string[] acceptRoom = new string[] { "acceptRoom1", "acceptRoom2", "acceptRoom3", "acceptRoom4" };
    public static string[] declinedRoom = new string[] { "declinedRoom1" };
    public static string[] failHaggle = new string[] { "failHaggle1" };
}
