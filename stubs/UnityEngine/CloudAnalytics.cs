// Stands in for Unity Analytics (UnityEngine.Cloud.Analytics), the SDK for Unity 4.6.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        /// <summary>What the game sent: the project it started with, its events and transactions.</summary>
        public static string ProjectId;
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static readonly List<string> Transactions = new List<string>();

        public static void StartSDK(string projectId)
        {
            ProjectId = projectId;
        }

        public static void CustomEvent(string name, IDictionary<string, object> data)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, data));
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            Transactions.Add(productId);
        }

        public static void Reset()
        {
            ProjectId = null;
            Events.Clear();
            Transactions.Clear();
        }
    }
}
