/*
 * A Keg is a food whose new instances start full, with beersLeft set to maxBeers (20 by default),
 * while copies keep the source's count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Item/Keg")]
public class Keg : Food
{
    public int maxBeers = 20;

    public override ItemInstance CreateItemInstance()
    {
        return new KegInstance(this) { beersLeft = maxBeers };
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new KegInstance((KegInstance)itemInstance);
    }
}
