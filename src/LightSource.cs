/*
 * Component that only stores a public float light level.
 */
using UnityEngine;

public class LightSource : MonoBehaviour
{
    public float lightLevel;
}
