/*
 * Stores a per-instance floor dirt multiplier, 0.9 unless set otherwise.
 */
using UnityEngine;

public class Doormat : MonoBehaviour
{
    public float floorDirtyMultiplier = 0.9f;
}
