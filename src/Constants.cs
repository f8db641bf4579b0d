/*
 * Declares the shared vocabulary of the game: plain enums for days, seasons, states, tags,
 * ingredient kinds, qualities and locations; small interfaces that objects implement to take part
 * in hover, select, drag, click and action handling; and data-only structs that carry quest,
 * reward, tooltip and tile information. Nothing here has behaviour, so correctness rests on the
 * numeric values of enum members, which follow declaration order unless set explicitly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public enum Day
{
    Mon,
    Tue,
    Wed,
    Thurs,
    Fri,
    Sat,
    Sun
}

public enum Season
{
    Spring,
    Summer,
    Autumn,
    Winter
}

public enum Emote
{
    Exclamation,
    Star,
    Plus,
    Minus,
    Smile,
}

public enum NPCState
{
    Walking,
    Standing,
    Sitting
}

public enum MoodState
{
    Neutral,
    Rowdy
}

/// <summary>
/// Wine is pinned to 9, so values 6 to 8 have no member and the members after it count on from
/// there: Table is 10, Chair 11, Keg 14, Drink 15. Adding a member before Wine shifts only the
/// members above it.
/// </summary>
public enum Tag {
    Beer,
    Lager,
    Ale,
    Malt,
    Wort,
    Yeast,
    Wine = 9,
    Table,
    Chair,
    Coster,
    Doormat,
    Keg,
    Drink,
}

/// <summary>
/// Numbering starts at 1 and skips 7, so default(IngredientType), which is 0, matches no member.
/// </summary>
public enum IngredientType
{
    Herb = 1,
    Fruit = 2,
    Veg = 3,
    Hop = 4,
    Honey = 5,
    Meat = 6,
    Grain = 8,
    Cheese = 9,
    Flour = 10,
    Seed = 11,
}

[Serializable]
public enum IngredientModifier
{
    Fruity,
    Citrus,
    Sweet,
    Vanilla,
    Caramel,
    Herbal,
    Hoppy,
    Bitter,
    Juicy,
    Meaty,
    Fishy,
    Starchy,
    Veggie,
    Cheesy,
    Sour,
    Spicy,
    Aromatic,
    Seedy,
}

public interface IHoverable 
{
    public bool OnHover();
    public void OffHover();
}

public interface IInspectable
{
    public void Inspect();
}

public interface ISelectable
{
    public bool Select();
    public bool Deselect();
    public bool InteractSelected();
}

public interface IDragable
{
    public void OnDrag();
}

public interface IInteractable
{
    public bool MouseUp();
    public bool MouseHold();
}


public interface ISoloWindowUI
{
    public void CloseUI();
}

/// <summary>
/// Modifiers holds a list of ingredients under each modifier key, while Ingredients holds each
/// ingredient at most once because it is a set.
/// </summary>
public interface IModifiable
{
    public string CustomName { get; set; }
    public Dictionary<IngredientModifier, List<Ingredient>> Modifiers { get; set; }
    public HashSet<Ingredient> Ingredients { get; set; }
}


public interface IActionable
{
    public bool Action();
}


public enum Direction {
    Up,
    Down,
    Left,
    Right
}

public enum Axis {
    X,
    Y
}

public enum ContentLockID {
    CraftingRoom,
    Farming,
    RentingRooms,
    RentedRoom2,
    RentedRoom3
}

public enum CustomerState
{
    Spawning,
    Despawning,
    HeadingToBar,
    WaitingAtBar,
    HeadingToSeat,
    EatingAtTable,
    BeingANuisance,
    Leaving,
    WaitingForBarSpot,
    RentRoom
}

public enum Quality {
    None,
    Common,
    Uncommon,
    Rare,
    Epic,
    Legendary
}

public enum SkillType
{
    Physical,
    Mental,
    Nature
}

public enum CustomerPreference {
    Food,
    Drink,
    Room,
}

public enum CustomerType {
    Traveller,
    ImportantGuest,
}

/// <summary>
/// Copying this struct copies its fields, but the arrays are references, so a copy shares them and
/// editing an array element through one copy shows in the others.
/// </summary>
public struct RandomOrderQuestInfo {
    public string name;
    public string description;
    public Reward reward;
    public int requiredAmount;
    public Item item;
    public Tag[] tags;
    public IngredientType[] ingredientType;
    public Ingredient[] ingredients;
    public IngredientModifier[] modifiers;
}

public struct QuestTooltipInfo {
    public string questName;
    public string questDescription;
    public int xpReward;
    public ItemInstanceAmount[] itemRewards;

}

[Serializable]
public struct ModiferRequirement {
    public IngredientModifier modifier;
    public int needed;
}

[Serializable]
public struct Reward {
    public int exp;
    public ItemAmount [] itemsReward;
}

public enum TavernFloorWorkerState {
    Waiting,
    HeadingToRoot,
    HeadingToTable,
    CleaningTable,
    Leaving
}

public enum GroundType {
    None,
    Grass,
    Dirt,
    Wood

}

public struct TooltipInfo {
    public string toolTipTitle;
    public string mainBody;
}

/// <summary>
/// A default WorldTile has every flag false, groundType None and location Tavern, because Tavern
/// rather than None is the zero member of Locations.
/// </summary>
public struct WorldTile {
    public bool isOccupied;
    public bool tucked;
    public bool isPath;
    public TravelZone travelZone;
    

    public bool farmable;

    public bool buildable;

    public bool wall;

    public GroundType groundType;

    public Locations location;
    public int locationIndex;


}

public enum Locations {
    Tavern,
    None,
    Bedroom,
    CraftingRoom,
    Outside,
    Farm,
    Hallway,
    RentedRoom
}

public enum DirtLevel {
    Perfect,
    Clean,
    Messy,
    Dirty,
    Filthy,
    Disgusting

}

public enum TableDirtLevel {
    Perfect,
    Clean,
    Messy,
    Dirty,
    VeryDirty,
}

/// <summary>
/// Values follow declaration order, not temperature: Cold 0, Perfect 1, Hot 2, Chilly 3, Warm 4, so
/// numeric comparisons do not rank heat.
/// </summary>
public enum HeatLevel {

    Cold,
    Perfect,
    Hot,
    Chilly,
    Warm,
}

public enum EventType {
    ImportantGuest
}

public struct RepMultiplier {
    public float multi;
}

public enum OpenSound {
    Wood,
    Metal,
    Fermenter
}

public enum Category {
    Misc,
    Brewing,
    Food,
    Farming,
    Nature,
    Tools,
    Crafters,
    Furniture,
    Decorations,
    All
}
