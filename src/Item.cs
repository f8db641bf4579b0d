/*
 * Item is the base asset for every item type. Its identity is its id alone, since Equals,
 * GetHashCode and both operators compare only id. The virtual factories let each subclass create
 * or copy its own ItemInstance type. Names and descriptions are localisation keys resolved at call
 * time.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Item/Item")]
public class Item : ScriptableObject
{
    public int id;
    public string nameId;
    public Sprite icon;
    public Sprite sprite;
    public Sprite[] alternatives;
    public GameObject prefab;
    public Price price;
    public Category category;
    /// <summary>
    /// Holds a localisation key rather than display text; GetDescription looks it up.
    /// </summary>
    [SerializeField] private string description;
    public Tag[] tags;

    public bool buyable;
    public int comfort;

    public virtual ItemInstance CreateItemInstance()
    {
        return new ItemInstance(this);
    }

    public virtual ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new ItemInstance(itemInstance);
    }

    public string GetName()
    {
        var localisedName = LocalisationSystem.instance.GetString(nameId);
        if (!string.IsNullOrEmpty(localisedName))
        {
            return localisedName;
        }
        else
        {
            // Falls back to the asset's object name when the key has no translation.
            return base.name;
        }
    }

    public string GetDescription()
    {
        return LocalisationSystem.instance.GetString(description);
    }

    public override bool Equals(object other)
    {
        if (other != null)
        {
            if (other as Item != null)
            {
                return this.id == (other as Item).id;
            }
        }

        return false;
    }

    public override int GetHashCode()
    {
        return id;
    }

    public static bool operator ==(Item a, Item b)
    {
        // Because this operator uses ReferenceEquals, comparing an Item variable with null skips
        // Unity's destroyed-object check.
        if (object.ReferenceEquals(a, b))
            return true;
        if (object.ReferenceEquals(a, null))
            return false;
        if (object.ReferenceEquals(b, null))
            return false;
        return a.id == b.id;
    }

    public static bool operator !=(Item a, Item b)
    {
        return !(a == b);
    }
}
