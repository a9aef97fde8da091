using System;

/// <summary>
/// An item applied to one car: it is delivered once its ready time has come and then waits to be
/// installed into its slot.
/// </summary>
[Serializable]
public class BoughtItem : SerializableClass
{
    public string id;
    public int slot;
    public bool installed;
    /// <summary>When delivery is done, in UTC ticks.</summary>
    public long readyTicks;

    /// <summary>
    /// Whole seconds of delivery left, counting down in real time; 0 once delivered.
    /// </summary>
    public int DelaySeconds
    {
        get
        {
            long left = readyTicks - DateTime.UtcNow.Ticks;
            return left <= 0 ? 0 : (int)((left + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond);
        }
    }

    /// <summary>
    /// Delivery ends the given number of seconds from now.
    /// </summary>
    public void SetDelay(int seconds)
    {
        readyTicks = DateTime.UtcNow.AddSeconds(seconds).Ticks;
    }
}
