using System;
using System.Collections.Generic;

/// <summary>
/// An item applied to a car's slot: its price, bonus, delivery and the cars that take it.
/// </summary>
[Serializable]
public abstract class CarPartBuyableItem : BuyableItem
{
    public int gold;
    public int premiumGold;
    public float bonus;
    /// <summary>Delivery time once applied to a car, and the premium gold that skips it.</summary>
    public int deliverySeconds;
    public int deliveryPremium;
    /// <summary>Cars that take this item; empty means every car.</summary>
    public List<string> carIds = new List<string>();

    public override bool CanBeUsed(string carId)
    {
        return carIds.Count == 0 || carIds.Contains(carId);
    }

    public override float ItemBonus { get { return bonus; } }
    public override Price Price { get { return new Price(gold, premiumGold); } }
    public override Price DelayCost { get { return new Price(0, deliveryPremium); } }
    public override int DelaySeconds { get { return deliverySeconds; } }
}
