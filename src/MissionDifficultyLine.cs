using UnityEngine;

/// <summary>
/// The difficulty mark of a mission pick on the map; the scene sets it up.
/// </summary>
public class MissionDifficultyLine : MonoBehaviour
{
}
