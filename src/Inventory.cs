using System;
using System.Collections.Generic;

/// <summary>
/// What the player owns: the cars, each with its own slots, and the ids of the other items.
/// </summary>
[Serializable]
public class Inventory : SerializableClass
{
    /// <summary>The car a new player starts with.</summary>
    public const string StartCarId = "CarDefault";

    public List<CarBuyableItem> cars = new List<CarBuyableItem>();
    /// <summary>Ids of the owned items other than cars.</summary>
    public List<string> items = new List<string>();
    public string currentCarId = StartCarId;

    public Inventory()
    {
        cars.Add(new CarBuyableItem { id = StartCarId, itemType = BuyableItemType.Car });
    }

    /// <summary>
    /// The car being driven; the first owned car if the current one is not owned.
    /// </summary>
    public CarBuyableItem CurrentCar
    {
        get { return GetCar(currentCarId) ?? cars[0]; }
    }

    /// <summary>
    /// The player's own instance of a car, or null when it is not owned.
    /// </summary>
    public CarBuyableItem GetCar(string id)
    {
        return cars.Find(car => car.id == id);
    }

    public bool IsCarInInventory(string id)
    {
        return GetCar(id) != null;
    }

    public bool IsInInventory(BuyableItem item)
    {
        return item.itemType == BuyableItemType.Car ? IsCarInInventory(item.id) : items.Contains(item.id);
    }

    /// <summary>
    /// Buys an item with gold or premium gold: an owned item that cannot be upgraded and a level
    /// below the item's are refused, then the price is charged and the item is owned.
    /// </summary>
    public PurchaseResult Purchase(BuyableItem item, bool premium)
    {
        if (IsInInventory(item) && !item.IsUpgradeAvailable())
            return PurchaseResult.AlreadyInInventory;
        if (!item.MinLevelOk)
            return PurchaseResult.LowLevel;
        PurchaseResult paid = item.Price.Pay(premium);
        if (paid != PurchaseResult.Success)
            return paid;
        AddItem(item);
        item.MarkAsBought();
        return PurchaseResult.Success;
    }

    /// <summary>
    /// Gives an item for free. A car is copied, so the catalogue's car stays as it is.
    /// </summary>
    public void AddItem(BuyableItem item)
    {
        if (IsInInventory(item))
            return;
        CarBuyableItem car = item as CarBuyableItem;
        if (car != null)
        {
            CarBuyableItem own = new CarBuyableItem();
            own.Load(car.Save());
            cars.Add(own);
        }
        else
        {
            items.Add(item.id);
        }
        SaveLocal();
    }

    /// <summary>
    /// Keeps the cars' slots; an owned car shown in the garage becomes the current car.
    /// </summary>
    public void SaveCarProperties()
    {
        GarageCarController garage = GarageCarController.Instance;
        if (garage != null && garage.currentCar != null && IsCarInInventory(garage.currentCar.Id))
            currentCarId = garage.currentCar.Id;
        SaveLocal();
    }

    private void SaveLocal()
    {
        DataModel.SaveLocal(DataModel.InventoryKey, this);
    }
}
