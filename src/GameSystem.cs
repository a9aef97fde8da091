using System.Collections.Generic;
using UnityEngine;

public static class GameSystem
{
    /// <summary>Maps s linearly from [a1, a2] onto [b1, b2].</summary>
    public static float mapRange(float a1, float a2, float b1, float b2, float s)
    {
        return b1 + (s - a1) * (b2 - b1) / (a2 - a1);
    }
}

/// <summary>
/// The map points that hold a pick.
/// </summary>
public static class PickGenerator
{
    public static List<Transform> used = new List<Transform>();
}
