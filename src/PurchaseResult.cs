/// <summary>
/// Outcome of buying an item or paying a price.
/// </summary>
public enum PurchaseResult
{
    Success,
    /// <summary>Owned already and not upgradable.</summary>
    AlreadyInInventory,
    /// <summary>The player's level is below the item's.</summary>
    LowLevel,
    /// <summary>Short of gold, while the premium price could be paid.</summary>
    NotEnoughGold,
    /// <summary>Short of premium gold, while the gold price could be paid.</summary>
    NotEnoughPremium,
    /// <summary>Short of the chosen currency and unable to pay with the other one either.</summary>
    NotEnoughCash
}
