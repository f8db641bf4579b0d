using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a placeable that can be sat on (chair, bench) and lists its seats.
/// </summary>
public class Sitable : MonoBehaviour
{
    public List<Seat> seats = new List<Seat>();
}
