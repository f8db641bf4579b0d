/*
 * KegInstance adds a count of beers left to a keg's food state. Equals requires both matching food
 * state and a matching beersLeft, while EqualsNoBeers compares only the food state; BeerInstance
 * uses EqualsNoBeers to match its source keg. GetBeerName formats the name the same way
 * GetCustomNameString does.
 */
using UnityEngine;

public class KegInstance : FoodInstance
{
    public int beersLeft;

    public KegInstance(Keg keg) : base(keg)
    {
        item = keg;
    }

    public KegInstance(KegInstance kegInstance) : base(kegInstance)
    {
        beersLeft = kegInstance.beersLeft;
    }

    public Keg GetItem()
    {
        return (Keg)item;
    }

    public string GetBeerName()
    {
        if (!string.IsNullOrEmpty(CustomName))
        {
            return CustomName + " (" + item.GetName() + ")";
        }
        else
        {
            return item.GetName();
        }
    }

    public override bool Equals(object other)
    {
        if (other != null)
        {
            if (other is KegInstance keg)
            {
                if (this == keg)
                {
                    return true;
                }
                else
                {
                    if (!base.Equals(keg))
                    {
                        return false;
                    }

                    if (beersLeft != keg.beersLeft)
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    public override int GetHashCode()
    {
        // XORs the food hash with the count; for example, a food hash of 167 and beersLeft 3 give
        // 167 ^ 3 = 164.
        return base.GetHashCode() ^ beersLeft;
    }

    public bool EqualsNoBeers(object other)
    {
        if (other != null)
        {
            if (other is KegInstance keg)
            {
                if (this == keg)
                {
                    return true;
                }
                else
                {
                    // base.Equals is FoodInstance.Equals, so item, ingredients and custom name
                    // must match, and beersLeft is ignored.
                    if (!base.Equals(keg))
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        return false;
    }
}
