// Stands in for the Unibill in-app purchase plug-in; the store answers unpaid.
using System;
using System.Collections.Generic;

public enum PurchaseType
{
    Consumable,
    NonConsumable
}

public class PurchasableItem
{
    public string Id { get; set; }
    public PurchaseType PurchaseType { get; set; }
    public string localizedPriceString { get; set; }
    public decimal priceInLocalCurrency { get; set; }
    public string isoCurrencySymbol { get; set; }
}

public class VirtualCurrency
{
    public string currencyId;
    /// <summary>Game amount of this currency per purchasable id.</summary>
    public Dictionary<string, decimal> mappings { get; } = new Dictionary<string, decimal>();
}

public static class Unibiller
{
    /// <summary>Host: the store's catalogue and currencies; the purchases asked for and restores.</summary>
    public static readonly List<PurchasableItem> Items = new List<PurchasableItem>();
    public static readonly List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
    public static readonly List<string> PurchaseRequests = new List<string>();
    public static int RestoreRequests;
    private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

    public static event Action<PurchasableItem> onPurchaseComplete;

    /// <summary>The catalogue is ready at once.</summary>
    public static void Initialise()
    {
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return Items.Find(item => item.Id == id);
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return counts.GetValueOrDefault(item.Id);
    }

    public static VirtualCurrency GetCurrency(string id)
    {
        return Currencies.Find(currency => currency.currencyId == id);
    }

    /// <summary>Unpaid: the request is kept, but no purchase completes.</summary>
    public static void initiatePurchase(PurchasableItem item)
    {
        PurchaseRequests.Add(item.Id);
    }

    /// <summary>Nothing was paid, so nothing is restored.</summary>
    public static void restoreTransactions()
    {
        RestoreRequests++;
    }

    /// <summary>Host: a test's own call records a completed purchase.</summary>
    public static void CompletePurchase(PurchasableItem item)
    {
        counts[item.Id] = GetPurchaseCount(item) + 1;
        if (onPurchaseComplete != null)
        {
            onPurchaseComplete(item);
        }
    }

    /// <summary>Clears the host state; the subscribers stay, as the game subscribes once.</summary>
    public static void Reset()
    {
        Items.Clear();
        Currencies.Clear();
        PurchaseRequests.Clear();
        RestoreRequests = 0;
        counts.Clear();
    }
}
