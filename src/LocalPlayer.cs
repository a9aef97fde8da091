using UnityEngine;

/// <summary>
/// The player's car in the race scene.
/// </summary>
public class LocalPlayer : MonoBehaviour
{
    public static LocalPlayer instance;

    public PlayerCarMotor motor;

    private void Awake()
    {
        instance = this;
    }
}
