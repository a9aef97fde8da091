/// <summary>
/// Store currencies: the Unibill currency ids, or other for items that give none.
/// </summary>
public enum PriceType
{
    other,
    gold,
    premium
}

/// <summary>
/// In-app purchases through Unibill; a completed purchase credits the game currency it maps to.
/// </summary>
public class MoneyManager
{
    private static MoneyManager instance;

    public static MoneyManager Instance
    {
        get
        {
            return instance ?? (instance = new MoneyManager());
        }
    }

    private MoneyManager()
    {
        Unibiller.onPurchaseComplete += OnPurchaseComplete;
        Unibiller.Initialise();
    }

    /// <summary>
    /// Reports the attempt and asks the store; an unknown key is ignored.
    /// </summary>
    public void Purchase(string key)
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById(key);
        if (item == null)
        {
            return;
        }
        GameAnalyticsEvents.TryToBuyInApp(item);
        Unibiller.initiatePurchase(item);
    }

    public void RestorePurchases()
    {
        Unibiller.restoreTransactions();
    }

    private void OnPurchaseComplete(PurchasableItem item)
    {
        PlayerInfo info = DataModel.PlayerInfo;
        info.Gold += Amount(PriceType.gold, item.Id);
        info.PremiumGold += Amount(PriceType.premium, item.Id);
        info.paidOnce = true;
        info.SaveLocal();
        GameAnalyticsEvents.ReportBoughtInApp(item);
    }

    /// <summary>
    /// The game amount of a currency the item gives, 0 when it gives none.
    /// </summary>
    private static int Amount(PriceType type, string itemId)
    {
        VirtualCurrency currency = Unibiller.GetCurrency(type.ToString());
        decimal amount;
        return currency != null && currency.mappings.TryGetValue(itemId, out amount) ? (int)amount : 0;
    }
}
