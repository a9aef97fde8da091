/// <summary>
/// Kinds of garage items. The names double as id prefixes and Resources folders ("CarAbc" loads
/// from Garage/Car/CarAbc), and the order is used: the value is the car slot (SlotIndex), the
/// upgrades start at 5 (UpgradeIndex), types from Color on are previewed on the car and types
/// before Paint show an icon in the list.
/// </summary>
public enum BuyableItemType
{
    Car,
    Color,
    Vynil,
    Disk,
    Upgrade,
    Engine,
    Transmission,
    Turbo,
    Brakes,
    Health,
    Paint
}
