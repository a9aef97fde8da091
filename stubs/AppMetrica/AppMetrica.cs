// Stands in for the AppMetrica (Yandex) Unity plug-in.
using System.Collections;
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, Hashtable parameters);
}

public static class AppMetrica
{
    /// <summary>The events reported, with their attributes (null for a bare event).</summary>
    public static readonly List<KeyValuePair<string, Hashtable>> Events = new List<KeyValuePair<string, Hashtable>>();

    public static IYandexAppMetrica Instance { get; } = new Reporter();

    public static void Reset()
    {
        Events.Clear();
    }

    private class Reporter : IYandexAppMetrica
    {
        public void ReportEvent(string message)
        {
            ReportEvent(message, null);
        }

        public void ReportEvent(string message, Hashtable parameters)
        {
            Events.Add(new KeyValuePair<string, Hashtable>(message, parameters));
        }
    }
}
