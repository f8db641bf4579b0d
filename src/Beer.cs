/*
 * Beer is a Food whose factories build BeerInstance objects. A BeerInstance may remember the
 * KegInstance it was drawn from, and that keg supplies its tooltip title, its modifier text, its
 * equality beyond the base item check, and its hash code.
 */
using UnityEngine;

public class Beer : Food
{
    public override ItemInstance CreateItemInstance()
    {
        return new BeerInstance(this);
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new BeerInstance((BeerInstance)itemInstance);
    }
}

public class BeerInstance : ItemInstance
{
    /// <summary>
    /// Null when the beer comes from the one-argument constructor; the copy constructor shares the
    /// same keg object with the original.
    /// </summary>
    public KegInstance kegSource;

    public BeerInstance(Beer beer) : base(beer)
    {
        item = beer;
    }

    public BeerInstance(Beer beer, KegInstance kegSource) : base(beer)
    {
        item = beer;
        this.kegSource = kegSource;
    }

    public BeerInstance(BeerInstance beerInstance) : base(beerInstance)
    {
        kegSource = beerInstance.kegSource;
    }

    public Beer GetItem()
    {
        return (Beer)item;
    }

    public override TooltipInfo GetTooltipInfo()
    {
        var info = base.GetTooltipInfo();
        // With no keg the title becomes null, and the += below then adds no text, because
        // concatenating a null string appends nothing.
        info.toolTipTitle = kegSource?.GetBeerName();
        info.mainBody += kegSource?.CreateModifierString();
        return info; 
    }

    public override bool Equals(object other)
    {
        if (other != null)
        {
            if (other is BeerInstance beer)
            {
                if (this == beer)
                {
                    return true;
                }
                else
                {
                    if (!base.Equals(beer))
                    {
                        return false;
                    }

                    // Kegs are matched with EqualsNoBeers, so two beers stay equal after their
                    // kegs' beersLeft counts differ; a beer with no keg matches only another beer
                    // with no keg.
                    if (!(kegSource == null ? beer.kegSource == null : kegSource.EqualsNoBeers(beer.kegSource)))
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
        if (kegSource != null)
        {
            return kegSource.GetHashCode();
        }

        return 0;
    }
}
