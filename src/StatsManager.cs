using UnityEngine;

/// <summary>
/// The garage's car stats, one label each.
/// </summary>
public class StatsManager : MonoBehaviour
{
    public static StatsManager instance;

    /// <summary>Speed, acceleration, transmission, grip, brakes, health, rank and nitro, in this order.</summary>
    public UILabel[] labels;

    private void Awake()
    {
        instance = this;
    }

    public void SetParams(float speed, float acceleration, float transmission, float grip, float brakes, float health, int rank, float nitro)
    {
        float[] values = { speed, acceleration, transmission, grip, brakes, health, rank, nitro };
        for (int i = 0; i < labels.Length; i++)
            labels[i].text = values[i].ToString("0.##");
    }
}
