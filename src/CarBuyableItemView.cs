public class CarBuyableItemView : BuyableItemView
{
    public CarBuyableItem item;
    /// <summary>The car's resources once it is shown in the garage.</summary>
    public CarResources carResources;

    public override BuyableItem BuyableItem { get { return item; } }

    /// <summary>
    /// The settings shown: the catalogue's, or the player's own car once given.
    /// </summary>
    public CarBuyableItem CarBuyableItem { get { return item; } set { item = value; } }

    /// <summary>
    /// Shows this car in the garage, with the player's own settings when the car is owned.
    /// </summary>
    public override void Preview(CarResources car, bool force)
    {
        CarBuyableItem own = DataModel.Inventory.GetCar(Id);
        AssetsLoader.Load(Id, item.prefabName, delegate(CarResources resources)
        {
            GarageCarController.Instance.PreviewCar(this, own, resources);
        });
    }
}
