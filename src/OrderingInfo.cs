/*
 * Captures what decides 2D draw order for a SpriteRenderer or SortingGroup: its sorting layer
 * position, order in layer and world y. It compares two of these with > and <, and the comparer
 * turns that into a descending sort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Returns 1 when info2 draws above info1, so sorting with this comparer puts the topmost object
/// first.
/// </summary>
public class OrderingInfoComparer : IComparer<OrderingInfo>
{
    //this cannot be a lambda so I need to implement the interface
    public int Compare(OrderingInfo info1, OrderingInfo info2)
    {
        if (info2 > info1) return 1;
        if (info2 < info1) return -1;
        //info1 == info2
        return 0;
    }
}

public struct OrderingInfo
{   
    public GameObject gameObject; 
    public int layer; 
    public int sortingOrder; 
    public float y;
   
    /// <summary>
    /// With minimum layer and order and maximum y, this value loses the &gt; test against any
    /// object whose layer is greater.
    /// </summary>
    public static OrderingInfo Smallest()
    {
        OrderingInfo info;
        info.gameObject = null;
        info.layer = int.MinValue;
        info.sortingOrder = int.MinValue; 
        info.y = System.Single.MaxValue;
       
        return info;
    }
 
    public static implicit operator OrderingInfo(SpriteRenderer sr)
    {
        OrderingInfo info;
        info.gameObject = sr.gameObject;
        // GetLayerValueFromID gives the layer's position in the sorting layer list, not its ID, so
        // comparisons follow that list's order.
        info.layer = SortingLayer.GetLayerValueFromID(sr.sortingLayerID);
        info.sortingOrder = sr.sortingOrder;
        info.y = sr.transform.position.y;
       
        return info;
    }
   
    public static explicit operator OrderingInfo(SortingGroup sg)
    {
        OrderingInfo info;
        info.gameObject = sg.gameObject;
        info.layer = SortingLayer.GetLayerValueFromID(sg.sortingLayerID);
        info.sortingOrder = sg.sortingOrder; 
        info.y = sg.transform.position.y;
       
        return info;
    }
   
    /// <returns> <c>true</c> if first GameObject shows above second one </returns>
    public static bool operator > (OrderingInfo first, OrderingInfo second)
    {
        // Stays false when first's layer is lower, or when layer and order tie and first's y is
        // not lower.
        bool result = false;
       
        if (first.layer.CompareTo(second.layer) == 1)
        {
            result = true;
        }
        else if (first.layer.CompareTo(second.layer) == 0)
        {
            if (first.sortingOrder > second.sortingOrder)
            {
                result = true;
            }
            else if (first.sortingOrder == second.sortingOrder && first.y < second.y)
            {
                result = true;
            }
        }
       
        return result;
    }
   
    /// <returns> <c>true</c> if second GameObject shows above first one </returns>
    public static bool operator <(OrderingInfo first, OrderingInfo second)
    {
        return second > first;
    }
}
