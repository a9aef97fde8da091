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

    /// <summary>
    /// A new player's start car is their copy of its catalogue entry, with the items it has installed.
    /// </summary>
    public Inventory()
    {
        CarBuyableItemView entry = AssetsLoader.LoadFromResource<CarBuyableItemView>(AssetsLoader.GetFileName(StartCarId, "Car"));
        cars.Add(entry != null ? Copy(entry.item) : new CarBuyableItem { id = StartCarId });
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
            cars.Add(Copy(car));
        else
            items.Add(item.id);
        SaveLocal();
    }

    private static CarBuyableItem Copy(CarBuyableItem car)
    {
        CarBuyableItem own = new CarBuyableItem();
        own.Load(car.Save());
        return own;
    }

    /// <summary>
    /// Keeps the cars' slots; an owned car shown in the garage becomes the current car, and the
    /// garage shows the player's own copy of it.
    /// </summary>
    public void SaveCarProperties()
    {
        GarageCarController garage = GarageCarController.Instance;
        if (garage != null && garage.currentCar != null && IsCarInInventory(garage.currentCar.Id))
        {
            currentCarId = garage.currentCar.Id;
            garage.currentCar.CarBuyableItem = CurrentCar;
        }
        SaveLocal();
    }

    private void SaveLocal()
    {
        DataModel.SaveLocal(DataModel.InventoryKey, this);
    }
}
