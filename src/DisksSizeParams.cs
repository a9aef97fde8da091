using UnityEngine;

/// <summary>
/// A car's rim scale on the front and rear axles.
/// </summary>
public class DisksSizeParams : MonoBehaviour
{
    public float frontSize = 0.85f;
    public float rearSize = 0.85f;
}
