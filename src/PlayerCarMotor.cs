using UnityEngine;

/// <summary>
/// Drives the player's car; the ghost recorder is added to its object.
/// </summary>
public class PlayerCarMotor : MonoBehaviour
{
}
