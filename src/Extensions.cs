using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Clamps the value into [min, max].
    /// </summary>
    public static int LimitToRange(this int value, int min, int max)
    {
        if (value < min) return min;
        if (value > max) return max;
        return value;
    }

    /// <summary>
    /// A copy of the vector with x replaced (the only component callers replace).
    /// </summary>
    public static Vector3 Replace(this Vector3 vector, float x)
    {
        return new Vector3(x, vector.y, vector.z);
    }
}
