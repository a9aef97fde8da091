using ObreDor;

/// <summary>
/// A cost in gold and in premium gold; a buyer pays it in one of the two currencies.
/// </summary>
public class Price
{
    public Price(int gold, int premiumGold)
    {
        Gold = gold;
        PremiumGold = premiumGold;
    }

    public int Gold { get; private set; }
    public int PremiumGold { get; private set; }
    public string GoldString { get { return Gold.ToString(); } }
    public string PremiumString { get { return PremiumGold.ToString(); } }

    /// <summary>
    /// Whether nothing is asked in that currency.
    /// </summary>
    public bool IsZero(bool premium)
    {
        return Amount(premium) == 0;
    }

    int Amount(bool premium)
    {
        return premium ? PremiumGold : Gold;
    }

    static int Balance(bool premium)
    {
        return premium ? DataModel.PlayerInfo.PremiumGold : DataModel.PlayerInfo.Gold;
    }

    /// <summary>
    /// Charges the player in the chosen currency, or says why not.
    /// </summary>
    public PurchaseResult Pay(bool premium)
    {
        if (Balance(premium) < Amount(premium))
        {
            // The other currency would do only if the item has a price in it that the player can pay.
            bool otherPays = !IsZero(!premium) && Balance(!premium) >= Amount(!premium);
            if (!otherPays)
                return PurchaseResult.NotEnoughCash;
            return premium ? PurchaseResult.NotEnoughPremium : PurchaseResult.NotEnoughGold;
        }
        PlayerInfo player = DataModel.PlayerInfo;
        if (premium)
            player.PremiumGold -= PremiumGold;
        else
            player.Gold -= Gold;
        return PurchaseResult.Success;
    }

    /// <summary>
    /// Pays, or opens the not-enough-money window when the player cannot.
    /// </summary>
    public PurchaseResult BuyWithWindow(bool premium)
    {
        PurchaseResult result = Pay(premium);
        if (result != PurchaseResult.Success)
            Windows.Show(WindowType.NotEnoughMoney, true);
        return result;
    }
}
