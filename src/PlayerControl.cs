using UnityEngine;

/// <summary>
/// The player's input for the car.
/// </summary>
public class PlayerControl : MonoBehaviour
{
}
