using UnityEngine;

public class DiskBuyableItemView : BuyableItemView
{
    public DiskBuyableItem item;
    /// <summary>The rim model put on each wheel.</summary>
    public Transform rim;

    public override BuyableItem BuyableItem { get { return item; } }

    public override void Preview(CarResources car, bool force)
    {
        MaterialManager.ChangeDisk(car, rim);
    }
}
