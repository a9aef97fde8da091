using System;
using System.Collections.Generic;

/// <summary>
/// Applies the prize actions of promo codes, pushes and invites.
/// </summary>
public static class PromocodeManager
{
    /// <summary>
    /// "addPremium" adds "value" premium; "addCar" gives the car with id "value" unless owned.
    /// True when applied.
    /// </summary>
    public static bool ApplyAction(string action, Dictionary<string, object> parameters)
    {
        switch (action)
        {
            case "addPremium":
                DataModel.PlayerInfo.PremiumGold += Convert.ToInt32(parameters["value"]);
                return true;
            case "addCar":
                return AddCar((string)parameters["value"]);
        }
        return false;
    }

    /// <summary>
    /// A car loaded from a bundle joins the inventory when it arrives, after this returns false.
    /// </summary>
    private static bool AddCar(string carId)
    {
        if (DataModel.Inventory.IsCarInInventory(carId))
        {
            return false;
        }
        bool added = false;
        AssetsLoader.Load<BuyableItemView>(carId, view =>
        {
            if (view == null)
            {
                return;
            }
            DataModel.Inventory.AddItem(view.BuyableItem);
            added = true;
        });
        return added;
    }
}
